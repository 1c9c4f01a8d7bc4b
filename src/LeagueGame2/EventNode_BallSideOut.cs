/*
 * Handles the ball going out over a side line. It places the ball at the throw-in spot, queues the
 * ball-out and throw-in-begin demos, then pushes an optional member change event and a throw-in
 * event.
 */
using UnityEngine;

namespace LeagueGame2 
{
	public class EventNode_BallSideOut : EventNode
	{
		Chara _ball_chara;
		bool  _is_bottom;
		Vector2 _start_pos;

		/// <summary>
		/// x is 1050 times the scale when the ball chara's goal direction is positive, otherwise
		/// mirrored. Example with scale 0.25: 262.5 or 787.5. y is 680 for the bottom line and 0
		/// for the top.
		/// </summary>
		public EventNode_BallSideOut(bool is_bottom , float x_line_scale , Chara ball_chara)
		{
			_start_pos  = Vector2.zero;
			if(ball_chara.GetGoalDir_X(1.0f) > 0.0f)	_start_pos.x =  1050.0f * x_line_scale;
			else										_start_pos.x =  1050.0f - 1050.0f * x_line_scale;

			if(is_bottom)			{_start_pos.y = 680.0f;}
			else					{_start_pos.y = 0.0f;}
			_ball_chara = ball_chara;
			_is_bottom	= is_bottom;
		}



		/// <summary>
		/// The ball chara is moved to the throw-in spot before the demos are queued. A member
		/// change event is pushed ahead of the throw-in only when the league has change data.
		/// </summary>
		public override void OnPlayEncountDemo()
		{
			var attack_chara = GetEventOwnerChara();
			_ball_chara.SetPos(_start_pos);

			LeagueDemoPlayer demo_player;
			if(_is_bottom)	demo_player = CreateAddDemo("ball_out_bottom",!_league.IsDemoRev(_ball_chara));
			else			demo_player = CreateAddDemo("ball_out_top",!_league.IsDemoRev(_ball_chara));
			
			demo_player.SetDemo_1P(new Chara[]{_ball_chara});
			demo_player.SetDemo_2P(null);

			demo_player.SetGaugeChara_1P(_ball_chara,STATUS_INDEX.PASS,STATUS_INDEX.NONE);
			demo_player.SetGaugeChara_2P(null,STATUS_INDEX.TEC,STATUS_INDEX.DRIBBLE);
			
			demo_player.SetFateChara(new Chara[]{_ball_chara});

			demo_player = CreateAddDemo("throw_in_begin",false);

			_league.UpdateActionComboResetCheck(null);

			if(_league.IsMemberChangeData())
			{
				_league.PushEvent(new EventNode_MemberChange() , 0 , _ball_chara , new Chara[0]);
			}

			var pass = GetPlassChara(_ball_chara);
			_league.PushEvent(new EventNode_ThrowIn(_start_pos,pass) , 0 , _ball_chara , new Chara[0]);
		}

		/// <summary>
		/// Finds the chara nearest the given chara's position, excluding the keeper from
		/// GetTargetTeamKeeper; the result becomes the throw-in pass target.
		/// </summary>
		private Chara GetPlassChara(Chara chara)
		{
			return _league.GetFind_NearChara_Pos(chara._pos,!chara.IsEnemy(),new Chara[]{_league.GetTargetTeamKeeper(chara)});
		}

		public override void onStartupEvent()
		{
		}

		public override void OnExeEvent()	{}
		public override void onStartupResultDemo(){ }
		public override void OnPlayResultDemo(){}
		
	}
}
