/*
 * Forward AI: it overrides CharaAI's per-situation hooks to pick a dribble target when holding the
 * ball and to set an attack request when the enemy team has the ball. It places the base position
 * further forward the higher the team advantage, scaled by the individual value. It also picks
 * pass targets, preferring the attack list, refusing a pass when the nearest rear teammate is more
 * than 280 units away in x, and otherwise using the defence list below ATK_ADV_VAL.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LeagueGame2 {
public class CharaAI_FW : CharaAI 
{
	//攻めモードに入る評価値基礎値
	const float ATK_ADV_VAL = 0.7f;

	protected override void Update_MyBall()
	{
		Vector2 targetPos = GetCalcTryTargetPos(GetDribbleTargetPos());
		_is_goal_attack_ok = true;	
		_chara.SetTergetPos(targetPos);
	}

	protected override void Update_MyTeamBall()
	{
	}
	protected override void Update_EnemyTeamBall()
	{
		//味方チーム攻撃の優位性
		float adv = _league.GetTeamAdvantageVal(_chara);

		//攻め判定
		if ( tmpIsAttack_AdvCheck(0.4f,400.0f,true) ) {
			_is_attack_req = true;
		}
	}
	protected override void Update_BasePos()
	{
		float adv = _league.GetTeamAdvantageVal(_chara);

		bool isTeamBall = _chara.IsTeamBall();
		bool isBall = _chara.IsBall();
		Vector2 ballPos = (Vector2)_league.GetBallPos();

		// While a teammate holds the ball with advantage at least 0.5, the base moves only on a
		// first move. Otherwise it stays unchanged and the tiers below are skipped.
		if( isTeamBall && isBall == false && adv >= 0.50f){
			if (_league.IsFirstMove() == true){
				float rate = 600f;
				// Example: at adv 0.6 the offset rate is 600 × 0.65 = 390.
				rate *= adv + 0.05f;
				_base_pos = _chara.GetFormationPos_Offset(rate,1.0f);
				_base_pos = Common.GetRandamPoint(_base_pos, 50.0f);
			}
		}
		else if(isTeamBall)
		{
			// Example: with _individual_val 1.2 and adv 0.55, 0.72 fails but 0.48 passes, so the
			// offset is 600.
			if(adv > 0.6f*_individual_val){
				_base_pos = GetCaleBasePos_OffsetX( 700.0f );
			}
			else if(adv > 0.4f*_individual_val){
				_base_pos = GetCaleBasePos_OffsetX( 600.0f );
			}
			else if(adv > 0.3f*_individual_val){
				_base_pos = GetCaleBasePos_OffsetX( 300.0f );
			}
			else {
				_base_pos = GetCaleBasePos_OffsetX( 100.0f );
			}
		}
		else if(adv > 0.5f*_individual_val){
			// Without the ball, the offset is 200 when advantage exceeds half the individual
			// value, and 0 otherwise.
			_base_pos = GetCaleBasePos_OffsetX( 200.0f );
		}
		else {
			_base_pos = GetCaleBasePos_OffsetX( 0.0f );
		}
	}

	/*
	 * ポジション関連 
	 */
	//方向から近いキャラを探索
	private Chara GetFind_NearEtcPositionChara(Vector2 dir)
	{
		// Returns the closest teammate in the given direction by squared distance, skipping itself
		// and the goalkeeper, or null if none is found.
		Chara ret = null;
		float nearestDist = 0.0f;

		Chara[] ary = _league.GetMyTeamAry(_chara);
		Vector2 self_pos = _chara._pos;

		for(int i=0;i<ary.Length;i++){
			Chara etc = ary[i];
			if(ReferenceEquals(_chara, etc)){
				continue;
			}
			if(etc.GetPositionCategory() == GameDefine.LeaguePositionCategory.GK){
				continue;
			}
			//方向じゃなければ
			if(_chara.IsDir(etc._pos,dir) == false){
				continue;
			}
			
			//距離判定
			float dist = Common.GetCalcPointLengthSqr(self_pos, etc._pos);
			if(ret == null || nearestDist > dist){
				ret = etc;
				nearestDist = dist;
			}
		}

		return ret;
	}
	
	//AI パス戦略
	public override Chara GetCalcPassChara()
	{
		float adv = _league.GetTeamAdvantageVal(_chara);

		List<Chara> etcList;

		bool isTeamBall = _chara.IsTeamBall();
		bool isBall = _chara.IsBall();

		// A candidate from the attack list always wins; the other checks run only when it returns
		// null or an empty list.
		etcList = CreatePassListAttack();
		if(etcList != null && etcList.Count > 0){
			return Common.GetRandamListNode(etcList);
		}

		// The direction is taken from GetGoalDir_X(-1). Only the x gap to that teammate is checked
		// against 280.
		Chara near_etc = GetFind_NearEtcPositionChara( new Vector2(_chara.GetGoalDir_X(-1), 0) );
		//攻め戦略にないパスの場合、後方の味方が280より離れていれば安全のためパス不可
		if(near_etc != null){
			float dist = near_etc._pos.x - _chara._pos.x;
			dist = Mathf.Abs(dist);

			if(dist > 280){
				return null;
			}
		}
		
		//防御戦略の場合
		if(adv < ATK_ADV_VAL)
		{
			// The defence list is consulted only below ATK_ADV_VAL.
			etcList = CreatePassListDefence();
		}
		//パス候補があればランダムに選ぶ
		if(etcList != null){
			return Common.GetRandamListNode(etcList);
		}
		
		return null;
	}

}
}
