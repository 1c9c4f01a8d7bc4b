/*
 * Holds one team battle character bonus record. The fields are filled from a dictionary, then
 * pause turns the effect string into a rarity-to-value map that GetBonusVal reads. The class also
 * decodes the four-digit pose and costume id and checks it against the character data that GameMgr
 * holds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameLib;

public class TeamBtlCharaSpDataM : CharaSpDataM_IF
{
		private int _data_id;
		private int _exhibition_id;
		private TEAM_BTL_TEAM_ID _team_id;
		private int _chara_id;
		private string _pose_costume_id;
		private string _effect_val1;
		private Dictionary<int, int> _effect_val1_map;
		private int _sort_val;

		public TeamBtlCharaSpDataM ()
		{
		}

		public int GetBonusVal (int rarity, float team_rate = 1f)
		{
				// Starts at the given rarity and steps down, trying at most as many rarities as
				// the map has entries. With {3:10, 5:30}, rarity 4 tries 4 then 3 and returns 10
				// times team_rate, truncated, which is 15 at a rate of 1.5. Rarity 7 tries 7 and 6
				// and returns 0.
				int num = this._effect_val1_map.Count;
				for (int i = 0; i < num; i++) {
						if (this._effect_val1_map.ContainsKey (rarity)) {
								//キャラ個別のボーナス値を返す
								return (int)(this._effect_val1_map [rarity] * team_rate);
						}
						rarity--;
				}
				return 0;
		}

		/// <summary>
		/// ポーズとコスチュームIDを-1で指定されているか
		/// </summary>
		/// <returns></returns>
		public bool IsGeneralPoseCostumeId ()
		{
				// "-1" means any pose and costume; the getters then return 0, and IsCalcUserGet
				// skips the appearance check.
				if (_pose_costume_id == "-1") {
						return true;
				}
				return false;
		}

		/// <summary>
		/// ポースとコスチュームIDを取得
		/// 2桁＋2桁
		/// </summary>
		/// <returns></returns>
		public string GetPoseCostumeId ()
		{
				return _pose_costume_id;
		}

		/// <summary>
		/// ポースIDを取得
		/// </summary>
		/// <returns></returns>
		public int GetPoseId ()
		{
				if (IsGeneralPoseCostumeId () == true) {
						return 0;
				}
				// Expects four digits: "0102" gives pose 1 here and costume 2 below.
				return int.Parse (_pose_costume_id.Substring (0, 2));
		}

		/// <summary>
		/// コスチュームIDを取得
		/// </summary>
		/// <returns></returns>
		public int GetCostumeId ()
		{
				if (IsGeneralPoseCostumeId () == true) {
						return 0;
				}
				return int.Parse (_pose_costume_id.Substring (2, 2));
		}

		/// <summary>
		///ポーズ・コスチュームで指定されているpose_costumeで獲得済みかどうかを調べるか
		/// </summary>
		/// <returns></returns>
    public bool IsCalcUserGet()
    {
        GameMgr game_mgr = GameMgr.GetInstance();
        int someChara = this.GetCharaId();
        int somePose = this.GetPoseId();
        int someCostume = this.GetCostumeId();
        //指定されているポーズコスチュームがそのキャラのデフォで入っていること。
        StdChara.CharaDataEx char_data_ex = game_mgr.GetCharaData_fromCharaId(this._chara_id);
        // A missing character returns false before the general id check, so even a "-1" record
        // needs the character's data.
        if (char_data_ex == null)
        {
            return false;
        }

        if (this.IsGeneralPoseCostumeId() == true)
        {
            return true;
        }


        if (char_data_ex.GetAppearanceData(somePose, someCostume) != null)
        {
            return true;
        }
        return false;
    }

		public int GetSortVal ()
		{
				return this._sort_val;
		}

		private void pause ()
		{
				// The format is rarity,value pairs joined by '|'. Empty segments are skipped, and
				// a repeated rarity makes Dictionary.Add throw.
				this._effect_val1_map = new Dictionary<int, int> ();
				string[] temp_value_pair_list = this._effect_val1.Split ('|');
				foreach (string temp_val in temp_value_pair_list) {
						if (string.IsNullOrEmpty (temp_val)) {
								continue;
						}
						string[] temp_val_pair = temp_val.Split (',');
						string rarity = temp_val_pair [0];
						string val = temp_val_pair [1];
						this._effect_val1_map.Add (int.Parse (rarity), int.Parse (val));
				}
		}

		public void SetData_fromMetaObj (IDictionary<string, object> meta_obj)
		{
				Common.SetMemberValue_fromMetaObj (this, meta_obj);
				// Must run after the dictionary load, because pause reads the _effect_val1 string
				// that the load fills.
				this.pause ();
		}

		/// <summary>
		/// 対象になる試合のIDを渡す。
		/// </summary>
		public int GetExhibitionId ()
		{
				return this._exhibition_id;
		}

		public TEAM_BTL_TEAM_ID GetTeamId ()
		{
				return this._team_id;
		}

		public int GetCharaId ()
		{
				return this._chara_id;
		}
}
