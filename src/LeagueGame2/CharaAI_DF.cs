/*
 * Defender AI built on CharaAI's update hooks. With its own ball, it allows goal attacks and heads
 * for a try target derived from the dribble target. Against the enemy's ball, it raises an attack
 * request when the base-position advantage check passes. Its base position is recomputed only on
 * the team's first move.
 */
using LeagueGame2;
using UnityEngine;


namespace LeagueGame2{
	public class CharaAI_DF : CharaAI
	{
		public CharaAI_DF()
		{
		}

		/// <summary>
		/// 自チームのボールを持っている場合の行動AI.
		/// </summary>
		protected override void Update_MyBall()
		{
			// ゴール可能に設定
			_is_goal_attack_ok = true;

			// ドリブルターゲット位置
			Vector2 target_pos = GetCalcTryTargetPos( GetDribbleTargetPos() );

			// The target is written straight to the character each update; nothing here smooths
			// it.
			_chara.SetTergetPos( target_pos );
		}

		/// <summary>
		/// 敵チームのボールを持っている場合の行動AI.
		/// </summary>
		protected override void Update_EnemyTeamBall()
		{
			float adv_val = _league.GetTeamAdvantageVal( _chara );
			Vector2 ball_pos = _league.GetBallPos();

			// When the check fails, _is_attack_req is not cleared here and keeps its earlier
			// value.
			if( true == tmpIsAttack_AdvCheck_BasePos( 0.35f ,150 , false ) )
			{
				_is_attack_req = true;
			}
		}

		/// <summary>
		/// 基準とする位置.
		/// </summary>
		protected override void Update_BasePos()
		{
			float adv_val = _league.GetTeamAdvantageVal( _chara );
			bool is_team_ball = _chara.IsTeamBall();
			Vector2 ball_pos = _league.GetBallPos();

			// 初めてのチーム動作時に毎回計算(逐次変動だと動きが激しくなりすぎるので)
			if( true  == _league.IsFirstMove() ){
				if( true == is_team_ball ){
					float offset = 400f;
					// Example: with adv_val 0.5 the X offset is 400 × 0.5 = 200; with adv_val 0
					// the base stays on the unshifted position.
					offset = offset * adv_val;
					_base_pos = GetCaleBasePos_OffsetX( offset );
					// The point is then scattered with Common.GetRandamPoint using 100, so
					// defenders do not stack on one spot.
					_base_pos = Common.GetRandamPoint( _base_pos , 100 );
				}
				else{
					// Example: adv_val 0 gives 50, negated to -50 for GetFormationPos_Offset; 0.5
					// gives 0; 1 gives -50, negated to +50.
					float offset = 50f - 100f * adv_val;
					_base_pos = _chara.GetFormationPos_Offset( -offset, 0.6f );
					_base_pos = Common.GetRandamPoint( _base_pos , 50 );
				}
			}
		}
	}
}
