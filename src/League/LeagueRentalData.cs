/*
 * Holds one borrowed team's owner and character for a league match. The constructor marks every
 * field unset with -1, an empty string or null. SetRentalData then copies the server row into the
 * fields and builds the character from the same dictionary, and SetRentalCharaDeckIdx records the
 * deck slot separately.
 */
using UnityEngine;
using System.Collections.Generic;

namespace League
{
	//-------------------------------------
	//! 貸しチームデータの内容
	//-------------------------------------
	public class LeagueRentalData
	{
		// チーム区分
		public int _rental_user_kind;

		// 借用中のへんすう
		public int _rental_user_idx;

		// レンタル君ID
		public int _rental_user_id;

		// レンタル君名
		public string _rental_user_name;

		// レンタル君レベル
		public int _rental_user_lv;

		// レンタル君チーム名
		public string _rental_team_name;

		// レンタル君チーム進捗
		public string _rental_user_progress;

		// レンタル君キャラ情報
		public StdChara.CharaDataEx _rental_chara_data;

		// レンタル君キャラ外見スキルID
		public int _rental_chara_appearance_skill_id;

		// レンタル使用デッキ番号
		public int _rental_chara_deck_idx;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public LeagueRentalData()
		{
			_rental_user_kind = -1;
			_rental_user_idx = -1;
			_rental_user_id = -1;
			_rental_user_name = string.Empty;
			_rental_user_lv = -1;
			_rental_team_name = string.Empty;
			_rental_user_progress = string.Empty;
			_rental_chara_data = null;
			_rental_chara_appearance_skill_id = -1;
			_rental_chara_deck_idx = -1;
		}


		public void SetRentalData(int a_rental_kind, int a_rental_idx, Dictionary<string, object> a_rental_data)
		{
			_rental_user_kind = a_rental_kind;
			_rental_user_idx = a_rental_idx;
			
			// DBに設定されたデータから設定
			foreach (string key in a_rental_data.Keys)
			{
				// Null values are skipped so the -1 or empty defaults stay; the (int) casts need
				// the non-null numeric values to be boxed ints, and unknown keys are ignored.
				if (a_rental_data[key] == null)
				{
					continue;
				}
				switch(key)
				{
					case "rental_user_id": _rental_user_id = (int)a_rental_data[key]; break;
					case "rental_user_name": _rental_user_name = a_rental_data[key].ToString(); break;
					case "rental_user_lv": _rental_user_lv = (int)a_rental_data[key]; break;
					case "rental_team_name": _rental_team_name = a_rental_data[key].ToString(); break;
					case "rental_user_progress": _rental_user_progress = a_rental_data[key].ToString(); break;
					case "appearance_skill_id": _rental_chara_appearance_skill_id = (int)a_rental_data[key]; break;
				}
			}
			Common.Log("rental_chara_appearance_skill_id = " + _rental_chara_appearance_skill_id);

			// StdChara.CharaDataExの作成
			_rental_chara_data = new StdChara.CharaDataEx(a_rental_data, true);
			// For a rental character whose row has no appearance data, it is looked up by
			// character id, pose and costume; the "appearance_data" key must still exist, since
			// the dictionary indexer throws on a missing key.
			if (_rental_chara_data.IsRental == true && a_rental_data["appearance_data"] == null)
			{
				StdChara.AppearanceData appearance_data = GameLib.GameMgr.GetInstance().GetAppearanceData(_rental_chara_data._chara_id, _rental_chara_data._pose, _rental_chara_data._costume);
				if (appearance_data != null)
				{
					if (a_rental_data.ContainsKey("appearance_skill_id"))
					{
						// Parsing through ToString accepts a numeric or a string value, and the
						// skill data is fetched to match the overriding id.
						appearance_data._skill_id = int.Parse(a_rental_data["appearance_skill_id"].ToString());
						appearance_data._skill_data = GameLib.GameMgr.GetInstance().GetSkillData(appearance_data._skill_id);
					}
					_rental_chara_data.ChangeAppearance(appearance_data);
				}
			}
			// Set last, after any appearance change: the starting rank experience is the _exp of
			// the grow-rarity entry for this rarity with argument 1, and the affiliation position
			// index is set to -1.
			_rental_chara_data._rank_exp_start = GameLib.GameMgr.GetInstance().GetGrowRarityData(_rental_chara_data._rarity, 1)._exp;
			_rental_chara_data._affiliation_position_index = -1;
		}

		public void SetRentalCharaDeckIdx(int a_rental_chara_deck_idx)
		{
			_rental_chara_deck_idx = a_rental_chara_deck_idx;
		}
	}
}
