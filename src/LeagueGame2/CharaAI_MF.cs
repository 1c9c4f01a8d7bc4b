/*
 * Midfielder AI built on CharaAI. It aims at goal when holding the ball and requests an attack at
 * a lower advantage threshold than the forward. It positions itself by advantage tiers, falling
 * back to ball-relative positions when the ball holder is not safe or the advantage is low.
 */
using UnityEngine;

namespace LeagueGame2 {
public class CharaAI_MF : CharaAI 
{	
	//攻めモードに入る評価値基礎値
	const float ATK_ADV_VAL = 0.7f;

	protected override void Update_MyBall()
	{
		//チーム保持（攻撃中）中の処理
		//なんとしても上がってゴールを狙う

		//基本的に、相手のゴールを狙う動きをしていく
		_is_goal_attack_ok = true;	
		Vector2 targetPos = GetCalcTryTargetPos(GetDribbleTargetPos());
		_chara.SetTergetPos(targetPos);
	}
	
	protected override void Update_EnemyTeamBall()
	{
		float adv = _league.GetTeamAdvantageVal(_chara);

		Vector2 ballPos = (Vector2)_league.GetBallPos();

		if ( tmpIsAttack_AdvCheck(0.3f,400.0f,true) ) {
			_is_attack_req = true;
		}
	}

	protected override void Update_BasePos()
	{
		float adv = _league.GetTeamAdvantageVal(_chara);
		bool isTeamBall = _chara.IsTeamBall();
		bool isBall = _chara.IsBall();
		Vector2 ballPos = (Vector2)_league.GetBallPos();

		Chara ballChara = _league.GetBallChara();

		// Defaults to true when no one holds the ball.
		bool isSafeChara = true;		
		if(ballChara != null){
			isSafeChara = ballChara.GetCharaAI().IsSafe(150f);
		}

		//味方がボールを持っている場合
		if( isTeamBall && isBall == false && adv >= 0.50f){
			if (_league.IsFirstMove() == true){
				float rate = 600f;
				rate *= adv + 0.05f;
				float f = _chara.GetCalcFieldNormalizeX(_base_pos.x);
				// Moves forward only if the current base's normalized field x is not already past
				// adv.
				if (f <= adv) {
					_base_pos = _chara.GetFormationPos_Offset(rate,1.0f);
					_base_pos = Common.GetRandamPoint(_base_pos, 50.0f);
				}
			}
		}
		else if(isTeamBall)
		{
			// With team ball: offset 500 when advantage is high, 300 when the holder is safe,
			// otherwise ball-relative 200.
			if(adv > 0.4f*_individual_val){
				_base_pos = GetCaleBasePos_OffsetX( 500.0f );
			}
			else if(isSafeChara){
				_base_pos = GetCaleBasePos_OffsetX( 300.0f );
			}
			else {
				_base_pos = GetCaleBasePos_Ball( 200.0f );
			}
		}
		else if(adv > 0.6f*_individual_val){
			// Without the ball: offset 400, then 0, then ball-relative 100 as advantage falls.
			_base_pos = GetCaleBasePos_OffsetX( 400.0f );
		}
		else if(adv > 0.4f*_individual_val){
			_base_pos = GetCaleBasePos_OffsetX( 0.0f );
		}
		else {
			_base_pos = GetCaleBasePos_Ball( 100.0f );
		}
	}

}
}
