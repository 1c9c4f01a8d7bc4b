/*
 * Defines team-deck constants and three data classes built from dictionaries of decoded data.
 * DeckData holds one saved deck: a deck id, a formation id, an unlock flag and ordered lists of
 * field and bench character ids. It can be read from a single comma-separated "_" entry or from
 * separately keyed fields. Clone copies the id lists so that an edited copy leaves the source
 * untouched. AutoEditData and FormationReleaseData only copy the keys that are present.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Deck2
{

	//メンバー人数
	public const int MEMBER_NUM = 11;

	//ベンチ人数
	public const int BENCH_NUM = 7;

	//保存可能なデッキ数
	public const int MAX_DECK_NUM = 6;

	public const string ParamNameShoot = "shoot";
	public const string ParamNameDribble = "dribble";
	public const string ParamNamePass = "pass";
	public const string ParamNameTechnic = "technic";
	/// <summary>
	/// Lists the four parameter-name constants in a fixed order: shoot, dribble, pass, technic.
	/// </summary>
	public static string[] _param_column = new string[]{ParamNameShoot, ParamNameDribble, ParamNamePass, ParamNameTechnic};

	public Deck2()
	{
	}

	//デッキデータクラス
	public class DeckData
	{
		public DeckData()
		{
		}

		public DeckData(Dictionary<string, object> a_data)
		{
			// The "_" value must hold at least 21 comma-separated integers in this order: deck id,
			// 11 field members, 7 bench members, open flag, formation id. With fewer fields an
			// IndexOutOfRangeException is thrown, a non-integer field throws FormatException, and
			// any extra fields are ignored.
			if (a_data.ContainsKey("_"))
			{
				//クエリの場合
				string[] queryData = a_data["_"].ToString().Split(',');
				int idx = 0;
				_deck_id = int.Parse(queryData[idx++]);
				_member_list = new List<int>();
				_member_list.Add(int.Parse(queryData[idx++]));
				_member_list.Add(int.Parse(queryData[idx++]));
				_member_list.Add(int.Parse(queryData[idx++]));
				_member_list.Add(int.Parse(queryData[idx++]));
				_member_list.Add(int.Parse(queryData[idx++]));
				_member_list.Add(int.Parse(queryData[idx++]));
				_member_list.Add(int.Parse(queryData[idx++]));
				_member_list.Add(int.Parse(queryData[idx++]));
				_member_list.Add(int.Parse(queryData[idx++]));
				_member_list.Add(int.Parse(queryData[idx++]));
				_member_list.Add(int.Parse(queryData[idx++]));
				_bench_list = new List<int>();
				_bench_list.Add(int.Parse(queryData[idx++]));
				_bench_list.Add(int.Parse(queryData[idx++]));
				_bench_list.Add(int.Parse(queryData[idx++]));
				_bench_list.Add(int.Parse(queryData[idx++]));
				_bench_list.Add(int.Parse(queryData[idx++]));
				_bench_list.Add(int.Parse(queryData[idx++]));
				_bench_list.Add(int.Parse(queryData[idx++]));
				_open_flg = int.Parse(queryData[idx++]);
				_formation_id = int.Parse(queryData[idx++]);

				// Both branches reset the selection state to -1 and not-bench, so a freshly built
				// deck starts with the same selection state whichever way it was read.
				_selectMemberIndex = -1;
				_isBench = false;
			}
			else
			{
				//データの場合
				_deck_id = int.Parse(a_data["deck_id"].ToString());
				// Only the values of the nested dictionary are used, in the order the dictionary
				// enumerates them, and its keys are ignored. Each value goes through ToString and
				// int.Parse, so numbers boxed as long or as strings both work.
				_member_list = new List<object>(((Dictionary<string, object>)a_data["member_list"]).Values).ConvertAll(x => { return int.Parse(x.ToString()); });
				_bench_list = new List<object>(((Dictionary<string, object>)a_data["bench_list"]).Values).ConvertAll(x => { return int.Parse(x.ToString()); });
				_formation_id = int.Parse(a_data["formation_id"].ToString());
				_open_flg = int.Parse(a_data["open_flg"].ToString());

				_selectMemberIndex = -1;
				_isBench = false;
			}
		}

		//デッキデータの複製を作って返す
		public DeckData Clone()
		{
			// MemberwiseClone copies the value fields and the selection properties. The two id
			// lists are then replaced with new lists, so adding or removing ids on the clone does
			// not change this deck. The formation node is shared by reference and is not copied.
			DeckData ret = (DeckData)this.MemberwiseClone();
			ret._member_list = new List<int>(this._member_list);
			ret._bench_list = new List<int>(this._bench_list);
			ret._formation_data = this._formation_data;

			return ret;
		}

		public void SetFormationData(GameLib.FormationMasterData.NODE val)
		{
			_formation_data = val;
		}

		public GameLib.FormationMasterData.NODE GetFormationData()
		{
			return _formation_data;
		}

		public int _deck_id;

		//フォーメーションID
		public int _formation_id;

		//解放フラグ
		public int _open_flg;

		//フィールドに出ている人
		public List<int> _member_list;

		//ベンチの人
		public List<int> _bench_list;

		
		public int _selectMemberIndex{ get; set; }
		public bool _isBench { get; set; }

		//保持フォーメーション
		public GameLib.FormationMasterData.NODE _formation_data;

		/// <summary>
		/// メンバー選手とベンチ選手のキャラマンIDのリストを生成する
		/// </summary>
		/// <returns></returns>
		public List<int> CreateAllMemberCharaManIdList()
		{
			// Field members come first, then bench members, so a full deck gives 11 + 7 = 18 ids
			// with the bench starting at index 11.
			List<int> allMemberCharaManIdList = new List<int>();
			allMemberCharaManIdList = new List<int>();
			for (int j = 0; j < _member_list.Count; j++)
			{
				allMemberCharaManIdList.Add(_member_list[j]);
			}
			
			for (int j = 0; j < _bench_list.Count; j++)
			{
				allMemberCharaManIdList.Add(_bench_list[j]);
			}
			return allMemberCharaManIdList;
		}
		/// <summary>
		/// メンバー選手とベンチ選手のキャラクターデータのリストを生成する
		/// </summary>
		/// <returns></returns>
		public List<StdChara.CharaDataEx> CreateCharaDataExAllList()
		{
			// Each id is resolved through the GameMgr singleton in the same order as
			// CreateAllMemberCharaManIdList: field members, then bench. The result therefore has
			// one entry per id.
			GameLib.GameMgr gameMgr = GameLib.GameMgr.GetInstance();
			List<StdChara.CharaDataEx> charaDataExMemberList = new List<StdChara.CharaDataEx>();
			for (int j = 0; j < _member_list.Count; j++)
			{
				int charaManId = _member_list[j];
				StdChara.CharaDataEx info = gameMgr.GetCharaData(charaManId);
				charaDataExMemberList.Add(info);
			}
			for (int j = 0; j < _bench_list.Count; j++)
			{
				int charaManId = _bench_list[j];
				StdChara.CharaDataEx info = gameMgr.GetCharaData(charaManId);
				charaDataExMemberList.Add(info);
			}
			return charaDataExMemberList;
		}
	};

	//自動編成
	public class AutoEditData
	{
		public int _edit_id;
		public string _title_text;
		public string _text_info;

		/// <summary>
		/// Each field is set only when its key exists, so otherwise it keeps its default of 0 or
		/// null. Unlike DeckData, the values are cast directly, so "edit_id" must be a boxed int (a
		/// boxed long throws InvalidCastException) and the text keys must hold strings.
		/// </summary>
		public AutoEditData(Dictionary<string, object> a_data)
		{
			if (a_data.ContainsKey("edit_id"))
			{
				_edit_id = (int)a_data["edit_id"];
			}
			if (a_data.ContainsKey("name"))
			{
				_title_text = (string)a_data["name"];
			}
			if (a_data.ContainsKey("text_info"))
			{
				_text_info = (string)a_data["text_info"];
			}
		}
	};

	//フォーメーション解放データ
	public class FormationReleaseData
	{
		public int _formation_id;
		public int _owner_lv;
		public int _sort;

		/// <summary>
		/// As with AutoEditData, missing keys leave a field at 0. Present values must be boxed
		/// ints, because a direct cast from any other boxed numeric type throws.
		/// </summary>
		public FormationReleaseData(Dictionary<string, object> a_data)
		{
			if (a_data.ContainsKey("formation_id"))
			{
				_formation_id = (int)a_data["formation_id"];
			}
			if (a_data.ContainsKey("owner_lv"))
			{
				_owner_lv = (int)a_data["owner_lv"];
			}
			if (a_data.ContainsKey("sort"))
			{
				_sort = (int)a_data["sort"];
			}
		}
	};
}
