/*
 * Holds one rarity level's master row: display rarity, rank, experience thresholds, maximum level
 * and parameter, and per-stat bonuses. InitMetaData copies whichever keys are present, and
 * _add_param stores the bonus keys in fixed integer slots.
 */
using System.Collections.Generic;
using GameLib;


namespace GameLib
{
	/// <summary>
	/// レアリティデータ
	/// </summary>
	public class RarityData
	{

	/** @~japanese 表示レアリティ */
	public int _rarity;

	/** @~japanese レアリティ */
	public int _rank;

	/** @~japanese 必要経験値 */
	public int _exp;

	/** @~japanese 最大必要経験値 */
	public int _exp_max;

	/** @~japanese 所持経験値 */
	public int _add_exp;

	/** @~japanese 追加パラメータ */
	public Dictionary<int,int> _add_param;

	/** @~japanese 最大レベル*/
	public int _max_lv;

	/** @~japanese 最大パラメータ*/
	public int _max_param;


	// コンストラクタ
	public RarityData(object a_data) {
		InitMetaData( a_data );
	}
	public RarityData() {
	}

	public void InitMetaData(object meta_obj) {
		Dictionary<string, object> dic = meta_obj as Dictionary<string, object>;



			// A null or non-dictionary argument leaves every field untouched, including
			// _add_param, which stays null on a fresh instance.
			if(dic==null) return ;

			// Values must be boxed ints; unboxing any other type throws InvalidCastException.
			if(dic.ContainsKey("rarity")) this._rarity=(int)dic["rarity"];

			if(dic.ContainsKey("rank")) this._rank=(int)dic["rank"];

			if(dic.ContainsKey("exp")) this._exp=(int)dic["exp"];

			if(dic.ContainsKey("exp_max")) this._exp_max=(int)dic["exp_max"];

			if(dic.ContainsKey("add_exp")) this._add_exp=(int)dic["add_exp"];


			// Rebuilt on every call, so bonuses from an earlier call do not survive. Slots are 0
			// shoot, 1 dribble, 2 pass, 3 technic, 4 stamina, 5 recovery, 6 company, 7 stadium and
			// 8 clubhouse. A missing key leaves its slot absent rather than 0, so readers need
			// ContainsKey or TryGetValue.
			this._add_param = new Dictionary<int, int>();

				if(dic.ContainsKey("add_shoot")) this._add_param[0]=(int)dic["add_shoot"];

				if(dic.ContainsKey("add_dribble")) this._add_param[1]=(int)dic["add_dribble"];

				if(dic.ContainsKey("add_pass")) this._add_param[2]=(int)dic["add_pass"];

				if(dic.ContainsKey("add_technic")) this._add_param[3]=(int)dic["add_technic"];

				if(dic.ContainsKey("add_stamina")) this._add_param[4]=(int)dic["add_stamina"];

				if(dic.ContainsKey("add_recovery")) this._add_param[5]=(int)dic["add_recovery"];

				if(dic.ContainsKey("add_company")) this._add_param[6]=(int)dic["add_company"];

				if(dic.ContainsKey("add_stadium")) this._add_param[7]=(int)dic["add_stadium"];

				if(dic.ContainsKey("add_clubhouse")) this._add_param[8]=(int)dic["add_clubhouse"];


		if(dic.ContainsKey("max_lv")) this._max_lv=(int)dic["max_lv"];

		if(dic.ContainsKey("max_param")) this._max_param=(int)dic["max_param"];


	}
	}
}
