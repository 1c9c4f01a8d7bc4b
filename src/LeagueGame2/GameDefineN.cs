/*
 * Shared definitions for the league match: skill demo stages, command kinds, attack and defence AI
 * states, command action values grouped as offence, defence and shoot, and an integer 2D
 * coordinate.
 */
using UnityEngine;

namespace LeagueGame2
{
	// スキル演出の段階（SkillDataActive.GetDemoNameの番号）.
	public enum DEMO_TYPE { BEGIN, GOAL, FAIL }
	public enum DEMO_STEP { ONLY }

	// コマンド種別.
	public enum CMD_TYPE
	{
		/// <summary>
		/// NONE is -1, so DRIBBLE, the first real command, takes 0.
		/// </summary>
		NONE = -1,
		DRIBBLE ,
		PASS ,
		HI_PASS ,
		LOW_PASS ,
		PASS_CUT ,
		PASS_CUT_CANCEL ,
		PASS_CUT_STANDBY ,
		SKILL ,		   // スキル発動.
		SHOOT ,
		DIRECT_SHOOT ,
		SLIDING ,
		KEEPER_CATCH ,
		KEEPER_PUNCHING ,
		CANT_MOVE ,		// いどうできねぇ.
		DRIBBLE_MOVE ,	// ドリブルの移動処理
		PASS_AND_GO ,	// ワンツー.
		DEFENCE_WAIT ,	// ディフェンス用.
		PASS_CORNER_KICK ,		// パス実行時にコーナーキックになるかどうか.
		TRAP,			// 罠.
	}

	// 攻守状態.
	public enum CHARA_AI_STATUS
	{
		NONE = 0 ,		   // なし.
		WAIT ,			   // 待機（自陣）.
		TRY_GET_BALL ,	   // ボールを取りに行く.
		ATK ,			   // アタック.
		FORMATION_KEEP ,   // フォーメーション維持.
		FORMATION_KEEP_ATK ,// フォーメーション維持だけど攻撃中.
	}

	// コマンド実行値.
	public enum ACT_VAL
	{
		/// <summary>
		/// NONE takes 0, the enum default, so an unset value reads as no action.
		/// </summary>
		NONE ,
/* ↓↓↓ OFFENCE ↓↓↓ */
		OFFENCE_DLIBBLE ,
		OFFENCE_LOW_PASS ,
		OFFENCE_HI_PASS ,
		OFFENCE_SHOOT_SELECT ,
		OFFENCE_NONE ,
/* ↓↓↓ DEFENCE ↓↓↓ */
		DEFENCE_SLIDING ,
		DEFENCE_TACKLE ,
		DEFENCE_PASS_CUT ,
/* ↓↓↓ SHOOT ↓↓↓ */
		SHOOT_OFFENCE_SHOOT ,
		SHOOT_DEFENCE_PUNCHING ,
		SHOOT_DEFENCE_CATCH ,
		SHOOT_DEFENCE_GALL_POST ,
		SHOOT_DEFENCE_SHOOT_MISS ,
	}

	// 座標情報.
	public struct IntVec2
	{
		/// <summary>
		/// Plain value type, so both coordinates start at 0 by default.
		/// </summary>
		public int x;
		public int y;
	}
}
