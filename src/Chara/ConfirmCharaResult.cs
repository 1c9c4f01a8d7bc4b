/*
 * Shows the result popup after an item is used on a character. The item's category picks one of
 * five panels: rank up, SV rank up, experience up, favor up or type change. The chosen panel
 * compares the character's current values with the earlier ones kept in _back_param. Init must run
 * first, because it resolves the type-change sub-objects by path and hides the popup. The public
 * Open overloads narrow a managed id to character data and then to a TYPE. The protected Open
 * toggles panels, sets the navigator character with its reaction line and effect, shows the popup
 * and then fills the chosen panel.
 */
using UnityEngine;
using System.Collections.Generic;
using SpriteUtil;

namespace Chara{
public class ConfirmCharaResult : ConfirmBase
{
	//=========================================================================================
	// UI
	//=========================================================================================
	[Header("■基本情報")]
	[SerializeField]
 	private NaviChara		 	_navi_chara		  = null;
  	
	[Header("■ランクアップ")]
	[SerializeField]
	private GameObject 			_obj_rank_up		= null;
	[SerializeField]
	private GameObject 			_obj_rank			= null;
	[SerializeField]
	private RarityEmblem 		_rank_rarity		= null;
	[SerializeField]
	private TextUnit 			_text_rank_exp_next	= null;
	[SerializeField]
	private GameObject 			_obj_rank_up_base	= null;
	[SerializeField]
	private RarityEmblem 		_rank_up_rarity		= null;
	[SerializeField]
	private TextUnit 			_text_rank_up_exp_next = null;
	[SerializeField]
	private TextUnit[] 			_text_rank_up_param_max_before = null;
	[SerializeField]
	private TextUnit[] 			_text_rank_up_param_max_after  = null;

	[Header("■SVランクアップ")]
	[SerializeField]
	private GameObject 			_obj_sv_rank_up		= null;
	[SerializeField]
	private RarityEmblem 		_sv_rank_up_rarity		= null;
	[SerializeField]
	private TextUnit[] 			_text_sv_rank_up_param_max_before = null;
	[SerializeField]
	private TextUnit[] 			_text_sv_rank_up_param_max_after  = null;
	
	[Header("■経験値アップ")]
	[SerializeField]
	private GameObject 			_obj_exp_up		= null;
	[SerializeField]
	private PresetName 			_exp_up_name	= null;
	[SerializeField]
	private GameObject 			_exp_up_lv_up	= null;
	[SerializeField]
	private TextUnit[] 			_text_exp_up_param = null;
	
	[Header("■好感度アップ")]
	[SerializeField]
	private GameObject 			_obj_favor_up   = null;
	[SerializeField]
	private TextUnit 			_text_favor_up_name = null;
	[SerializeField]
	private TextUnit 			_text_favor_up      = null;
	[SerializeField]
	private GameObject      	_obj_favor_up_base  = null;
	[SerializeField]
	private GameObject      	_obj_favor_up_extra = null;
	[SerializeField]
	private GameObject      	_obj_favor_up_scenario = null;
	[SerializeField]
	private TextUnit        	_text_favor_over       = null;
	[SerializeField]
	private BarSpriteRenderer 	_favor_up_bar          = null;
	
	[Header("■タイプ変更")]
	[SerializeField]
	private GameObject 			_obj_type_change = null;
	/// <summary>
	/// Unlike the serialized fields above, these four are filled by Init from child paths of
	/// _obj_type_change, and they stay null until Init runs.
	/// </summary>
	private PositionPanel 		_before_position_panel = null;
	private TextUnit 			_before_position_text = null;
	private PositionPanel 		_after_change_position_panel = null;
	private TextUnit 			_after_position_text = null;


	/// <summary>
	/// NONE marks an item category with no result panel, and the item-based Open uses it to skip
	/// opening altogether.
	/// </summary>
	public enum TYPE{
		NONE = -1,
		RANK_UP,
		EXP_UP,
		FAVOR_UP,
		TYPE_CHANGE,
		SV_RANK_UP,
	}
	
	public void Init()
	{
		// Each path is resolved under _obj_type_change and GetComponent is called on the found
		// object directly, so every path must exist in the prefab.
		_before_position_panel		= Common.GetFindGameObj_formPath(_obj_type_change, "group_content/chara_type_before").GetComponent<PositionPanel>();
		_after_change_position_panel= Common.GetFindGameObj_formPath(_obj_type_change, "group_content/chara_type_after").GetComponent<PositionPanel>();
		_before_position_text		= Common.GetFindGameObj_formPath(_obj_type_change, "group_content/chara_type_before/_dytext_position").GetComponent<TextUnit>();
		_after_position_text		= Common.GetFindGameObj_formPath(_obj_type_change, "group_content/chara_type_after/_dytext_position").GetComponent<TextUnit>();
		// Hides the popup so it stays closed until Open is called.
		Off();
	}
	public void Open(int a_man_id, int a_item_id, object a_result = null)
	{
		// Resolves the managed id to character data and hands off to the data overload.
		StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData(a_man_id);
		Open(chara_data, a_item_id, a_result);
	}
	public void Open(StdChara.CharaDataEx a_chara_data, int a_item_id, object a_result = null)
	{
		ItemManager.ItemData item_data = ItemManager.GetItemData(a_item_id);
		// Maps the used item's category to a panel; any other category leaves NONE, and then
		// nothing is opened or changed.
		ConfirmCharaResult.TYPE type = ConfirmCharaResult.TYPE.NONE;
		if(item_data._item_category == ItemManager.CATEGORY.CHARA_FAVOR){
			type = ConfirmCharaResult.TYPE.FAVOR_UP;
		}else
		if(item_data._item_category == ItemManager.CATEGORY.CHARA_RANK){
			type = ConfirmCharaResult.TYPE.RANK_UP;
		}else
		if(item_data._item_category == ItemManager.CATEGORY.CHARA_TYPE){
			type = ConfirmCharaResult.TYPE.TYPE_CHANGE;
		}else
		if(item_data._item_category == ItemManager.CATEGORY.CHARA_EXP){
			type = ConfirmCharaResult.TYPE.EXP_UP;
		}else
		if(item_data._item_category == ItemManager.CATEGORY.CHARA_SV_RANK_UP){
			type = ConfirmCharaResult.TYPE.SV_RANK_UP;
		}
		if(type != ConfirmCharaResult.TYPE.NONE){
			Open(type, a_chara_data, a_result);
		}
	}
	//アイテムによっての表示のとき
	protected  void Open(TYPE a_type, StdChara.CharaDataEx a_chara_data, object a_result = null)
	{
		// Null character data returns before any panel is toggled, so the popup keeps whatever
		// state it had.
		if(a_chara_data == null){
			return;
		}
		// Only the panel root matching a_type ends up active; NONE would hide all five.
		_obj_rank_up.SetActive(a_type == TYPE.RANK_UP);
		_obj_exp_up.SetActive(a_type == TYPE.EXP_UP);
		_obj_favor_up.SetActive(a_type == TYPE.FAVOR_UP);
		_obj_type_change.SetActive(a_type == TYPE.TYPE_CHANGE);
		_obj_sv_rank_up.SetActive(a_type == TYPE.SV_RANK_UP);

		// Registers a callback with ConfirmBase that stops the navigator's voice line.
		SetFunctionDisable( ()=>{
			//ボイスもストップ
			_navi_chara.StopNaviVoice();
		});

		// The context type value is passed as is to GetSerifData; only the first returned line is
		// used, stamped with this character's id before it is shown as a reaction.
		int context_type = 7;
		GameLib.SerifData[] serif_data_array = GameLib.GameMgr.GetInstance().GetSerifData(a_chara_data._chara_id, context_type, true);
		serif_data_array[0]._chara_id = a_chara_data._chara_id;
		_navi_chara.SetCommentReaction(serif_data_array[0]);
		//キャラセット
		_navi_chara.SetChara(a_chara_data._chara_id, a_chara_data._pose, a_chara_data._costume, StdChara.FACE.BASIC, false, false);
		// Clears earlier effects before the panel below starts its own, so effects from an earlier
		// open don't stack.
		_navi_chara.StopEffectAll(false);
		On();
		switch(a_type)
		{
		case TYPE.SV_RANK_UP:
			{
				_navi_chara.SetEffect(NaviChara.EFFECT.RARITY_UP, true);
				_obj_sv_rank_up.SetActive(true);
				_sv_rank_up_rarity.SetRarity(a_chara_data);
				GameLib.RarityData r_data = GameLib.GameMgr.GetInstance().GetGrowRarityData(a_chara_data._back_param._rarity, a_chara_data._back_param._rank);
				// Before values come from the per-parameter max map for the earlier rarity and
				// rank, looked up by keys 0 to 3. After values come from the character's current
				// GetParamMax for the same keys.
				Dictionary<int, int> prev_param_map = GameLib.GameMgr.GetInstance().GetCharaParamMaxDataMap(a_chara_data._chara_id, a_chara_data._back_param._rarity, a_chara_data._back_param._rank);
				int[] pi = { 0, 1, 2, 3, };
				for(int i = 0;i < pi.Length;i++){
					_text_sv_rank_up_param_max_before[i].SetText(""+prev_param_map[pi[i]]);
					_text_sv_rank_up_param_max_after[i].SetText(""+a_chara_data.GetParamMax(pi[i]));
				}
			}
			break;
		case TYPE.RANK_UP:
			{ //ランクアップ
				// A changed rarity or rank shows the full rank-up base with before and after caps;
				// otherwise only the rank emblem and the experience needed for the next rank are
				// shown.
				if(a_chara_data._rarity != a_chara_data._back_param._rarity ||
					a_chara_data._rank != a_chara_data._back_param._rank){
					_navi_chara.SetEffect(NaviChara.EFFECT.RARITY_UP, true);
					_obj_rank.SetActive(false);
					_obj_rank_up_base.SetActive(true);
					_rank_up_rarity.SetRarity(a_chara_data);
					int rr = StdChara.GetNextRarityExp(a_chara_data._rank_exp);
					// In this branch, a result of -1 from GetNextRarityExp is shown as a dash.
					if(rr == -1) _text_rank_up_exp_next.SetText("-"); 
					else         _text_rank_up_exp_next.SetText(""+rr); 
					GameLib.RarityData r_data = GameLib.GameMgr.GetInstance().GetGrowRarityData(a_chara_data._back_param._rarity, a_chara_data._back_param._rank);
					int[] pi = { 0, 1, 2, 3, };
					for(int i = 0;i < pi.Length;i++){
						// Every before cell shows the same _max_param of the earlier rarity data,
						// while each after cell shows the current cap for its own parameter.
						_text_rank_up_param_max_before[i].SetText("" + r_data._max_param); 
						_text_rank_up_param_max_after[i].SetText("" + a_chara_data.GetParamMax(pi[i])); 
					}
				}else{
					_navi_chara.SetEffect(NaviChara.EFFECT.RARITY_UP, true);
					_obj_rank.SetActive(true);
					_obj_rank_up_base.SetActive(false);
					_rank_rarity.SetRarity(a_chara_data);
					_text_rank_exp_next.SetText(""+StdChara.GetNextRarityExp(a_chara_data._rank_exp)); 
				}
			}
			break;
		case TYPE.EXP_UP:
			{ //経験値UP
				// These parameter keys map by position to _text_exp_up_param, so that array needs
				// one cell per entry, eight in all.
				int[] pi = { 0,
							 1,
							 2,
							 3,
							 4,
							 6,
							 7,
							 8,
				};
				_navi_chara.SetEffect(NaviChara.EFFECT.EXP_UP, true);
				_exp_up_name.SetLvExp(a_chara_data._exp, a_chara_data._lv, a_chara_data._max_lv); 
				//変わったやつパラメータ変更
				Dictionary<int, int> changed_dic = new Dictionary<int, int>();
				// Seeding each listed key with zero keeps the display loop below from hitting a
				// missing key when no level brought a gain.
				for(int i = 0;i < pi.Length;i++){
					changed_dic.Add(pi[i], 0);
				}
				// Sums the growth of every level gained: going from level 5 to 7 adds the
				// _add_param of levels 6 and 7. With no level change the loop doesn't run, and
				// levels without grow data are skipped.
				for(int lv = a_chara_data._back_param._lv + 1;lv <= a_chara_data._lv;++lv){
					StdChara.GrowData grow_data = GameLib.GameMgr.GetInstance().GetCharaGrowData(lv);
					if(grow_data != null){
						foreach (int key in grow_data._add_param.Keys) {
							if(!changed_dic.ContainsKey(key)) changed_dic[key] = 0;
							changed_dic[key] += grow_data._add_param[key];
						}
					}
				}
				// Example: stamina 30 now and 25 before gives +5, which replaces any summed growth
				// for key 4.
				changed_dic[4] = a_chara_data._param[4] - a_chara_data._back_param._stamina; //スタミナは反映済みのため、反映前のパラメータと比較
				bool o_flg = false;
				// A row with a positive gain shows "+n" and makes the level-up marker visible; a
				// row with zero or less is hidden through its parent object.
				for(int i = 0;i < pi.Length;i++){
					int prm = pi[i];
					if(changed_dic[prm] > 0){
						_text_exp_up_param[i].transform.parent.gameObject.SetActive(true);
						_text_exp_up_param[i].SetText("+"+changed_dic[prm]); 
						o_flg = true;
					}else{
						_text_exp_up_param[i].transform.parent.gameObject.SetActive(false);
					}
				}
				_exp_up_lv_up.SetActive(o_flg);
			};
			break;
		case TYPE.FAVOR_UP:
			{ //好感度UP
				// Reads the appearance entry stored under this key; a missing key would throw from
				// the dictionary indexer.
				StdChara.AppearanceData ap_data = a_chara_data._appearance_data["0000"];
				_navi_chara.SetEffect(NaviChara.EFFECT.FAVOR_UP, true);
				int favor = ap_data._favor;
				int max_favor = ap_data._max_favor;
				// While the opening tutorial runs, the favor shown is fixed at 10 instead of the
				// stored value.
				if (Singleton<OpeningTutorial>.GetInstance().IsNowOpening())
				{
					favor = 10;
				}
				_text_favor_up_name.SetText(ap_data._name); 
				// The number is capped at max_favor, while the bar and the over text use the raw
				// value. Favor 1200 with max 1000 shows 1000 here, plus a line reading 合計 1,200.
				_text_favor_up.SetText("" + Mathf.Min(max_favor, favor)); 
				// The base and extra markers are always opposites, chosen by whether this entry's
				// Appearance equals the key used for the lookup.
				_obj_favor_up_base.SetActive(ap_data.Appearance == "0000");
				_obj_favor_up_extra.SetActive(!(ap_data.Appearance == "0000"));
				_favor_up_bar.SetParam(favor, max_favor, BarSpriteRenderer.DIR.VERTICAL);
				int scenario_flg = 0;
				// a_result carries the scenario flag. Its ToString must parse as an integer or
				// int.Parse throws, and only values above zero show the scenario marker.
				if(a_result != null) scenario_flg = int.Parse(a_result.ToString()); 
				_obj_favor_up_scenario.SetActive(scenario_flg > 0);
				if(favor > max_favor){
					_text_favor_over.SetText("合計 <color=#FFFF00>" + favor.ToString("#,0") + "</color> になりました");
				}else{
					_text_favor_over.SetText(string.Empty);
				}
			}
			break;
		case TYPE.TYPE_CHANGE:
			{ //タイプ変更
				_navi_chara.SetEffect(NaviChara.EFFECT.OTHER, true);
				// Before and after data come from the type id in _back_param and the current type
				// id; each side shows its comment text and its proper values.
				StdChara.TypeData bef_data = GameLib.GameMgr.GetInstance().GetGrowTypeData(a_chara_data._back_param._type);
				_before_position_text.SetText(bef_data._comment); 
				_before_position_panel.SetProper(bef_data._proper, -1);
				StdChara.TypeData aft_data = GameLib.GameMgr.GetInstance().GetGrowTypeData(a_chara_data._type);
				_after_position_text.SetText(aft_data._comment); 
				_after_change_position_panel.SetProper(aft_data._proper, -1);
			}
			break;
		}
	}
	//=========================================================================================
	// MonoBehaviour関数
	//=========================================================================================
	#region -** MonoBehaviour **-
	void Awake()
	{
		// Unity calls this class's own Awake, Start and Update, so each one forwards to
		// ConfirmBase to keep the base behaviour.
		base.Awake();
	}
	void Start() 
	{
		base.Start();
	}
	void Update() 
	{
		base.Update();
	}

	#endregion
}
}
