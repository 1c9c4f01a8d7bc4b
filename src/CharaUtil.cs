/*
 * Looks up character growth rows by rarity and rank or by experience, sums per-stat rarity
 * bonuses, and builds or parses character and uniform id strings. LoadCharaGrowRarityDataM must
 * succeed before any instance lookup, because every instance method iterates the list it fills.
 * The four stat getters share one summing routine, which also adds fragment bonuses from GameMgr
 * for rarities above 7. The static helpers need no loaded data.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharaUtil
{
	public const string	UNIFROM3_ID_DEFAULT	= "00_000_00000";
	
	private List<CharaGrowRarityDataM>		_chara_grow_rarity_data_list;

	//-----------------------------------------------------
	public CharaUtil ()
	{
	}
	
	//-----------------------------------------------------
	public bool LoadCharaGrowRarityDataM()
	{
		
		_chara_grow_rarity_data_list = CharaGrowRarityDataM.LoadGetCharaGrowRarityDataMList_fromFile();
		if (_chara_grow_rarity_data_list == null)
			return false;
		
		return true;
	}

	//-----------------------------------------------------
	// rarity + rankからキャラ成長−レアリティデータ取得
	public CharaGrowRarityDataM GetCharaGrowRarityDataM(int rarity, int rank = 1)
	{
		// Returns the first row that matches both rarity and rank, or null when none does.
		foreach(CharaGrowRarityDataM cmst in _chara_grow_rarity_data_list){
			if (cmst._rarity == rarity && cmst._rank == rank) {
				return cmst;
			}
		}
		return null;
		
	}
	//-----------------------------------------------------
	// rarity + 経験値からキャラ成長−レアリティデータ取得
	// 指定経験値より小の経験値データで一番近いのを返す
	public CharaGrowRarityDataM GetCharaGrowRarityDataM_fromExp(int exp)
	{
		CharaGrowRarityDataM last_data = null;
		
		// Keeps the row with the largest _exp not above exp, and on equal _exp the later row wins.
		// Example: rows at 0, 100 and 250 with exp 120 give the 100 row, and an exp below every
		// row gives null.
		foreach(CharaGrowRarityDataM cmst in _chara_grow_rarity_data_list){
			//指定経験値より多い場合は無視
			if (cmst._exp > exp) {
				continue;
			} else {
				//経験値比較してちかい方を取る
				if (last_data != null && last_data._exp > cmst._exp) {
					continue;
				}
				
				last_data = cmst;
			}
		}
		
		return last_data;
		
	}
	
	//-----------------------------------------------------
	// レアリティ・ランクからのパラメータ設定値を取得
	private int GetCharaRarityParamBase(int chara_id, int rarity, int rank, int param_type)
	{
		int	ret_val				= 0;
		
		// The sum is cumulative. Every row of a lower rarity counts in full, plus the rows of the
		// same rarity up to rank. Example: rarity 2, rank 3 adds all rarity-1 rows and rarity-2
		// ranks 1 to 3.
		foreach(CharaGrowRarityDataM cmst in _chara_grow_rarity_data_list){
			if (cmst._rarity < rarity) {
				ret_val	+= cmst._add_param[param_type];
			}
			else if (cmst._rarity == rarity && cmst._rank <= rank) {
				ret_val	+= cmst._add_param[param_type];
			}
		}
		
		if (rarity > 7) {
			// Fragment bonuses are added for each rarity from 7 through rarity inclusive, so
			// rarity 8 adds the 7 and 8 entries. A param_type outside 0 to 3 adds 0 here.
			for(int i = 7; i <= rarity; ++i){
				CharaFragmentRarityDataM frag = GameLib.GameMgr.GetInstance().GetCharaFragmentRarityDataM(chara_id, i);
				int	add_val					  = 0;
				
				switch(param_type) {
				case 0:
					add_val		= frag._add_shoot;
					break;
					
				case 1:
					add_val		= frag._add_dribble;
					break;
				
				case 2:
					add_val		= frag._add_pass;
					break;
				
				case 3:
					add_val		= frag._add_technic;
					break;
				}

				ret_val		   += add_val;
			}
			
		}
		
		return(ret_val);
	}
	
	//---------------------------------------------
	public int GetCharaRarityParamShoot(int chara_id, int rarity, int rank = 1)
	{
		return(GetCharaRarityParamBase(chara_id, rarity, rank, 0));
	}

	//---------------------------------------------
	public int GetCharaRarityParamDribble(int chara_id, int rarity, int rank = 1)
	{
		return(GetCharaRarityParamBase(chara_id, rarity, rank, 1));
	}

	//---------------------------------------------
	public int GetCharaRarityParamPass(int chara_id, int rarity, int rank = 1)
	{
		return(GetCharaRarityParamBase(chara_id, rarity, rank, 2));
	}

	//---------------------------------------------
	public int GetCharaRarityParamTechnic(int chara_id, int rarity, int rank = 1)
	{
		return(GetCharaRarityParamBase(chara_id, rarity, rank, 3));
	}

	//-----------------------------------------------------
	// 各コードからキャラのポーズ＋コスチュームIDを作成
	public static string CreateCharaPoseCosId(int a_chara_id, int a_pose , int a_costume)
	{
		return StdChara.CharaFormat(a_chara_id, a_pose, a_costume);
	}

	//-----------------------------------------------------
	// キャラの情報を解析
	public static void ParseCharaPoseCosId(string chara_pose_cos_id, out int chara_id, out int pose, out int costume )
	{
		chara_id 	= -1;
		pose		= -1;
		costume		= -1;

		// Input shorter than 8 leaves all three at -1. Otherwise chars 0-3 give the id, 4-5 the
		// pose and 6-7 the costume, so "01230405" gives 123, 4 and 5. A part that fails to parse
		// becomes 0, because TryParse writes 0 on failure.
		if ((chara_pose_cos_id).Length < 8) return;	// 最小z数に満たない場合
		
		string pid	= chara_pose_cos_id.Substring(0, 4);
		string ps	= chara_pose_cos_id.Substring(4, 2);
		string cs	= chara_pose_cos_id.Substring(6, 2);
		
		int.TryParse(pid, out chara_id);
		int.TryParse(ps, out pose);
		int.TryParse(cs, out costume);
	}
	
	//-----------------------------------------------------
	// ユニフォームをline.csvデータ形式で作る
	// typeはUNIFORM_COLOR_TYPE　２桁
	// keeperフラグとスキン、バストの値の頭
	public static string CreateUniformId3(UNIFORM_COLOR_TYPE uniform_color_type, bool is_keeper, int skin_type, int bust_type)
	{
		// Example: color type 3, keeper, skin 2 and bust 1 give "03_000_10201". A value wider than
		// its digit count widens the string rather than being cut.
		return	string.Format("{0:D2}_000_{1:D1}{2:D2}{3:D2}", (int)uniform_color_type, is_keeper ? 1 : 0, skin_type, bust_type);
	}

}
