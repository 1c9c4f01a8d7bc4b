/*
 * Shows a confirmation panel for giving an item to a character and previews its effect before the
 * gift is made. Open looks up the character and item, maps the item category to a preview type,
 * sets up the confirm buttons and works out the most items that may be used. UpdateUseNum clamps
 * the chosen count and redraws the active section with before and after values. The plus/minus
 * control and AddUseNum both go through UpdateUseNum. A confirm press passes the result to either
 * a tutorial manager or CharaPresent through the stored object parameter, then calls Off.
 */
using UnityEngine;

using GameLib;

namespace Chara
{
public class ConfirmCharaPresent : ConfirmBase
{
	/// <summary>
	/// Preview kind derived from the item category in Open. NONE means no category matched, so
	/// UpdateUseNum returns false and Open never calls On. For RARITY_FRAGMENT no detail section is
	/// switched on, and only the item name line is redrawn.
	/// </summary>
	public enum TYPE
	{
		NONE = -1,
		RANK_UP,
		EXP_UP,
		FAVOR_UP,
		TYPE_CHANGE,
		RARITY_FRAGMENT,
		SV_RANK_UP
	}

	[SerializeField] [Header("■基本情報")]
	private GameObject _obj_item_icon = null;
	/// <summary>
	/// Built on first use in Open under _obj_item_icon and reused on later opens. The per-section
	/// icons below follow the same pattern.
	/// </summary>
	private ObjectIcon _item_icon = null;
	[SerializeField]
	private TextUnit _text_item_name;

	[SerializeField] [Header("■ランクアップ")]
	private GameObject _obj_rank_up = null;
	[SerializeField]
	private GameObject _obj_rank_up_icon = null;
	private ObjectIcon _rank_up_icon = null;
	[SerializeField]
	private PresetName _rank_up_name;
	[SerializeField]
	private RarityEmblem _rank_up_rarity_before;
	[SerializeField]
	private RarityEmblem _rank_up_rarity_after;
	[SerializeField]
	private TextUnit _text_rank_up_next_before;
	[SerializeField]
	private TextUnit _text_rank_up_next_after;

	[SerializeField] [Header("■SVランクアップ")]
	private GameObject _obj_sv_rank_up = null;
	[SerializeField]
	private RarityEmblem _sv_rank_up_rarity_before;
	[SerializeField]
	private RarityEmblem _sv_rank_up_rarity_after;
	[SerializeField]
	private TextUnit _sv_rank_up_gold_before;
	[SerializeField]
	private TextUnit _sv_rank_up_gold_after;
	[SerializeField]
	private TextUnit _sv_rank_up_use_gold;

	[SerializeField] [Header("■経験値アップ")]
	private GameObject _obj_exp_up = null;
	[SerializeField]
	private GameObject _obj_exp_up_icon = null;
	private ObjectIcon _exp_up_icon = null;
	[SerializeField]
	private PresetName _exp_up_name_before;
	[SerializeField]
	private PresetName _exp_up_name_after;
	[SerializeField]
	private SpriteUtil.BarSpriteRenderer _exp_up_bar_before;
	[SerializeField]
	private SpriteUtil.BarSpriteRenderer _exp_up_bar_after;

	[SerializeField] [Header("■好感度アップ")]
	private GameObject _obj_favor_up = null;
	[SerializeField]
	private GameObject _obj_favor_up_icon = null;
	private ObjectIcon _favor_up_icon = null;
	[SerializeField]
	private PresetName _favor_up_name;
	[SerializeField]
	private TextUnit _text_favor_up_name;
	[SerializeField]
	private TextUnit _text_favor_up;
	[SerializeField]
	private GameObject _obj_favor_up_base = null;
	[SerializeField]
	private GameObject _obj_favor_up_extra = null;
	[SerializeField]
	private SpriteUtil.BarSpriteRenderer _favor_up_bar_before;
	[SerializeField]
	private SpriteUtil.BarSpriteRenderer _favor_up_bar_after;
	[SerializeField]
	private TextUnit _text_favor_up_before;
	[SerializeField]
	private TextUnit _text_favor_up_after;
	[SerializeField]
	private TextUnit _text_favor_up_max;
	[SerializeField]
	private TextUnit _text_favor_over;

	[SerializeField] [Header("■タイプ変更")]
	private GameObject _obj_type_change = null;
	[SerializeField]
	private GameObject _obj_type_change_icon = null;
	private ObjectIcon _type_change_icon = null;
	[SerializeField]
	private PresetName _type_change_name;
	[SerializeField]
	private PositionPanel _type_change_before;
	[SerializeField]
	private PositionPanel _type_change_after;

	[SerializeField] [Header("■複数プレゼント")]
	private GameObject _obj_present_multi = null;
	[SerializeField]
	private ButtonAction _button_present_multi = null;
	[SerializeField]
	private CharaPresentPlusMuinus _plus_minus;

	[SerializeField] [Header("■１つプレゼント")]
	private GameObject _obj_present_single = null;
	[SerializeField]
	private ButtonAction _button_present_single = null;

	/// <summary>
	/// Set per Open. _item_num is the stock the preview counts down from, and _use_num is always
	/// clamped to 0.._use_num_max by UpdateUseNum.
	/// </summary>
	private TYPE _type;
	private int _man_id;
	private ItemManager.ItemData _item_data = null;
	private int _item_num;

	private int _use_num;
	private int _use_num_max;
	/// <summary>
	/// Cast to TutorialCharaManager when _tutorial_flg is set, otherwise to CharaPresent, by the
	/// button delegates and GetSVenusCost.
	/// </summary>
	private object _object_param;
	private bool _tutorial_flg;

	/// <summary>
	/// The tutorial flag chosen here decides which cast the confirm buttons use, and Off starts the
	/// panel hidden.
	/// </summary>
	public void Init(bool a_tutorial_flg = false)
	{
		_tutorial_flg = a_tutorial_flg;
		Off();
	}

	/// <summary>
	/// a_item_num of -1 means the stock is looked up from the holders. Each early return leaves the
	/// panel without calling On.
	/// </summary>
	public void Open(int a_man_id, int a_item_id, object a_object_param, StdChara.CharaDataEx a_chara_data = null, int a_item_num = -1)
	{
		// Re-enabled on every open because the SV rank-up preview may have disabled both buttons
		// for an earlier item.
		_button_present_single._invalid_flg = false;
		_button_present_multi._invalid_flg = false;
		if(a_chara_data == null){
			a_chara_data = GameLib.GameMgr.GetInstance().GetCharaData(a_man_id);
		}
		if(a_chara_data == null){
			return;
		}

		_man_id = a_man_id;
		_item_data = ItemManager.GetItemData(a_item_id);
		_object_param = a_object_param;
		if(_item_data == null){
			return;
		}

		// Reset before matching so a category outside this chain stays NONE.
		_type = TYPE.NONE;
		if(_item_data._item_category == ItemManager.CATEGORY.CHARA_FAVOR){
			_type = TYPE.FAVOR_UP;
		}
		else if(_item_data._item_category == ItemManager.CATEGORY.CHARA_RANK){
			_type = TYPE.RANK_UP;
		}
		else if(_item_data._item_category == ItemManager.CATEGORY.CHARA_TYPE){
			_type = TYPE.TYPE_CHANGE;
		}
		else if(_item_data._item_category == ItemManager.CATEGORY.CHARA_EXP){
			_type = TYPE.EXP_UP;
		}
		else if(_item_data._item_category == ItemManager.CATEGORY.RARITY_FRAGMENT){
			_type = TYPE.RARITY_FRAGMENT;
		}
		else if(_item_data._item_category == ItemManager.CATEGORY.CHARA_SV_RANK_UP){
			_type = TYPE.SV_RANK_UP;
		}

		_button_present_single.SetDecisionState(ButtonAction.State.NONE);
		// The delegate reads the fields when pressed, so it sends the _use_num last set by
		// UpdateUseNum, not the value at Open time.
		_button_present_single.SetActionFunction(delegate{
			if(_tutorial_flg){
				((TutorialCharaManager)_object_param).OpenConfirmCharaPresentResult();
			}
			else{
				((CharaPresent)_object_param).ExePresent(_man_id, _item_data._item_id, _use_num);
			}
			Off();
		});

		_button_present_multi.SetDecisionState(ButtonAction.State.NONE);
		_button_present_multi.SetActionFunction(delegate{
			if(_tutorial_flg){
				((TutorialCharaManager)_object_param).OpenConfirmCharaPresentResult();
			}
			else{
				((CharaPresent)_object_param).ExePresent(_man_id, _item_data._item_id, _use_num);
			}
			Off();
		});

		if(_item_icon == null){
			GameObject t_obj = Instantiate((GameObject)Resources.Load("Prefabs/Common/Icon"));
			t_obj.transform.parent = _obj_item_icon.transform;
			t_obj.transform.localPosition = Vector3.zero;
			_item_icon = t_obj.GetComponent<ObjectIcon>();
			_item_icon.SetLayer("Confirm", "front", 30);
		}
		_item_icon.SetIcon(_item_data, ObjectIcon.SIZE.SIZE_96, ObjectIcon.FRAME.NOT_TOUCH);
		_text_item_name.SetText(_item_data._item_name);

		_obj_rank_up.SetActive(_type == TYPE.RANK_UP);
		_obj_exp_up.SetActive(_type == TYPE.EXP_UP);
		_obj_favor_up.SetActive(_type == TYPE.FAVOR_UP);
		_obj_type_change.SetActive(_type == TYPE.TYPE_CHANGE);
		_obj_sv_rank_up.SetActive(_type == TYPE.SV_RANK_UP);
		// Type change has no count to pick and uses the single button. Every other type uses the
		// multi panel with the plus/minus control.
		_obj_present_multi.SetActive(_type != TYPE.TYPE_CHANGE);
		_obj_present_single.SetActive(_type == TYPE.TYPE_CHANGE);

		// The user inventory is checked first. The character-specific holder is used only when
		// that count is zero or less.
		if(a_item_num == -1){
			int t_user_item_num = Singleton<UserItemHolder>.GetInstance().GetItemNum(_item_data._item_id.ToString());
			if(t_user_item_num > 0){
				_item_num = t_user_item_num;
			}
			else{
				_item_num = Singleton<CharaItemHolder>.GetInstance().GetItemNum(a_chara_data._chara_id, _item_data._item_id.ToString());
			}
		}
		else{
			_item_num = a_item_num;
		}
		_use_num_max = ItemManager.GetUseNum(_item_data, a_chara_data, _item_num);

		// The control runs from 1 to _use_num_max, starting at 1. Each change redraws with the
		// character data captured here, which avoids a fresh lookup by _man_id.
		_plus_minus.Init(1, 1, _use_num_max, delegate{
			UpdateUseNum(_plus_minus.GetConvert, a_chara_data);
		});

		// Draws the first preview at one item. A false result (no usable count, NONE type or
		// missing character) keeps the panel closed.
		bool t_ret = UpdateUseNum(1, a_chara_data);
		if(t_ret == false){
			return;
		}

		On();
	}

	/// <summary>
	/// Clamps a_num into 0.._use_num_max: with a max of 5, 8 becomes 5 and -2 becomes 0. _use_num
	/// is stored before the NONE check, so it changes even when false is returned.
	/// </summary>
	public bool UpdateUseNum(int a_num, StdChara.CharaDataEx a_chara_data = null)
	{
		if(a_chara_data == null){
			a_chara_data = GameLib.GameMgr.GetInstance().GetCharaData(_man_id);
		}
		if(a_chara_data == null){
			return false;
		}
		if(_use_num_max <= 0){
			return false;
		}

		if(a_num > _use_num_max){
			a_num = _use_num_max;
		}
		if(a_num < 0){
			a_num = 0;
		}
		_use_num = a_num;

		if(_type == TYPE.NONE){
			return false;
		}

		if(_item_data._item_category == ItemManager.CATEGORY.CHARA_TYPE){
			_text_item_name.SetText(_item_data._item_name + "");
		}
		else{
			// Shows stock before and after. With 10 held and 3 used this reads "(残：10→7)", with 7
			// coloured.
			_text_item_name.SetText(_item_data._item_name + "(残：" + _item_num + "→<color=#FFDD00>" + (_item_num - _use_num) + "</color>)");
		}

		if(_type == TYPE.RANK_UP){
			// Rank exp after the gift is the current exp plus effect times count. A next-rank
			// value of -1 is shown as "-".
			int t_exp = a_chara_data._rank_exp + (_item_data._effect * _use_num);
			int t_next_exp = StdChara.GetNextRarityExp(t_exp);

			if(_rank_up_icon == null){
				GameObject t_obj = Instantiate((GameObject)Resources.Load("Prefabs/Common/Icon"));
				t_obj.transform.parent = _obj_rank_up_icon.transform;
				t_obj.transform.localPosition = Vector3.zero;
				_rank_up_icon = t_obj.GetComponent<ObjectIcon>();
				_rank_up_icon.SetLayer("Confirm", "front", 30);
			}
			_rank_up_icon.SetIcon(a_chara_data, ObjectIcon.SIZE.SIZE_96, ObjectIcon.FRAME.NOT_TOUCH, true);
			_rank_up_name.SetParam(a_chara_data);
			_rank_up_rarity_before.SetRarity(a_chara_data);
			_rank_up_rarity_after.SetRarity_fromExp(t_exp);
			_text_rank_up_next_before.SetText("" + StdChara.GetNextRarityExp(a_chara_data._rank_exp));
			_text_rank_up_next_after.SetText("" + (t_next_exp == -1 ? "-" : t_next_exp+""));
		}
		else if(_type == TYPE.EXP_UP){
			// The exp after the gift is capped at the base exp of the max level, and the level
			// after is derived from that capped exp.
			int t_exp = Mathf.Min(StdChara.GetvExpBase(a_chara_data._max_lv), (a_chara_data._exp+(_item_data._effect*_use_num)));
			int t_after_lv = StdChara.GetLvExp(t_exp, a_chara_data._max_lv);

			if(_exp_up_icon == null){
				GameObject t_obj = Instantiate((GameObject)Resources.Load("Prefabs/Common/Icon"));
				t_obj.transform.parent = _obj_exp_up_icon.transform;
				t_obj.transform.localPosition = Vector3.zero;
				_exp_up_icon = t_obj.GetComponent<ObjectIcon>();
				_exp_up_icon.SetLayer("Confirm", "front", 30);
			}
			_exp_up_icon.SetIcon(a_chara_data, ObjectIcon.SIZE.SIZE_96, ObjectIcon.FRAME.NOT_TOUCH, true);
			_exp_up_name_before.SetParam(a_chara_data);
			_exp_up_name_after.SetLvExp(t_exp, t_after_lv, a_chara_data._max_lv);

			// The bar shows progress within the current level: exp above the level's base over the
			// span to the next level. At max level it is drawn as 0 of 1.
			int t_now_exp = (a_chara_data._exp-StdChara.GetvExpBase(a_chara_data._lv));
			int t_max_exp = (StdChara.GetNextExpBase(a_chara_data._lv, a_chara_data._max_lv)-StdChara.GetvExpBase(a_chara_data._lv));
			if(a_chara_data._lv >= a_chara_data._max_lv){
				_exp_up_bar_before.SetParam(0, 1, SpriteUtil.BarSpriteRenderer.DIR.HORIZONTAL);
			}
			else{
				_exp_up_bar_before.SetParam(t_now_exp, t_max_exp, SpriteUtil.BarSpriteRenderer.DIR.HORIZONTAL);
			}

			int t_after_now_exp = (t_exp-StdChara.GetvExpBase(t_after_lv));
			int t_after_max_exp = (StdChara.GetNextExpBase(t_after_lv, a_chara_data._max_lv)-StdChara.GetvExpBase(t_after_lv));
			if(t_after_lv >= a_chara_data._max_lv){
				_exp_up_bar_after.SetParam(0, 1, SpriteUtil.BarSpriteRenderer.DIR.HORIZONTAL);
			}
			else{
				_exp_up_bar_after.SetParam(t_after_now_exp, t_after_max_exp, SpriteUtil.BarSpriteRenderer.DIR.HORIZONTAL);
			}

			// The after bar is shown only when it fills further than the before bar.
			_exp_up_bar_after.gameObject.SetActive(_exp_up_bar_after.GetRate() > _exp_up_bar_before.GetRate());
		}
		else if(_type == TYPE.FAVOR_UP){
			// Favor always comes from the "0000" appearance entry. The sum is capped first by the
			// global constant and then by this appearance's max. For example, favor 80, effect 10
			// and 5 used give 130, which with a max of 100 becomes 100, if the constant cap is at
			// least 130.
			StdChara.AppearanceData t_app_data = a_chara_data._appearance_data["0000"];
			int t_favor = Mathf.Min(int.Parse(Def.GetConstData(Def.MAX_CHARA_FAVOR)), (t_app_data._favor+(_item_data._effect*_use_num)));
			int t_after_favor = Mathf.Min(t_app_data._max_favor, t_favor);

			if(_favor_up_icon == null){
				GameObject t_obj = Instantiate((GameObject)Resources.Load("Prefabs/Common/Icon"));
				t_obj.transform.parent = _obj_favor_up_icon.transform;
				t_obj.transform.localPosition = Vector3.zero;
				_favor_up_icon = t_obj.GetComponent<ObjectIcon>();
				_favor_up_icon.SetLayer("Confirm", "front", 30);
			}
			_favor_up_icon.SetIcon(a_chara_data, ObjectIcon.SIZE.SIZE_96, ObjectIcon.FRAME.NOT_TOUCH, true);
			_favor_up_name.SetParam(a_chara_data);
			_text_favor_up_name.SetText(t_app_data._name);
			_text_favor_up.SetText("" + t_after_favor);

			_obj_favor_up_base.SetActive(t_app_data.Appearance == "0000");
			_obj_favor_up_extra.SetActive(t_app_data.Appearance != "0000");
			_favor_up_bar_before.SetParam(t_app_data._favor, t_app_data._max_favor, SpriteUtil.BarSpriteRenderer.DIR.VERTICAL);
			_favor_up_bar_after.SetParam(t_after_favor, t_app_data._max_favor, SpriteUtil.BarSpriteRenderer.DIR.VERTICAL);
			_favor_up_bar_after.gameObject.SetActive(_favor_up_bar_after.GetRate() > _favor_up_bar_before.GetRate());
			_text_favor_up_before.SetText("" + t_app_data._favor.ToString("#,0"));
			// On the "0000" appearance, favor above the max is shown in full. The text is moved,
			// the "/max" part is dropped and a note explains the overflow.
			if(t_app_data.Appearance == "0000" && t_favor > t_after_favor){
				_text_favor_up_after.gameObject.transform.localPosition = new Vector3(2.1f, 0.12f, 0f);
				_text_favor_up_after.SetText("" + t_favor.ToString("#0,0"));
				_text_favor_up_max.SetText("");
				_text_favor_over.SetText("※" + t_app_data._max_favor + "を超えた分は自由に割り振れるポイントとなります");
			}
			else{
				_text_favor_up_after.gameObject.transform.localPosition = new Vector3(1.56f, 0.12f, 0f);
				_text_favor_up_after.SetText("" + t_after_favor);
				_text_favor_up_max.SetText("/" + t_app_data._max_favor);
				_text_favor_over.SetText("");
			}
		}
		else if(_type == TYPE.TYPE_CHANGE){
			if(_type_change_icon == null){
				GameObject t_obj = Instantiate((GameObject)Resources.Load("Prefabs/Common/Icon"));
				t_obj.transform.parent = _obj_type_change_icon.transform;
				t_obj.transform.localPosition = Vector3.zero;
				_type_change_icon = t_obj.GetComponent<ObjectIcon>();
				_type_change_icon.SetLayer("Confirm", "front", 30);
			}
			_type_change_icon.SetIcon(a_chara_data, ObjectIcon.SIZE.SIZE_96, ObjectIcon.FRAME.NOT_TOUCH, true);
			_type_change_name.SetParam(a_chara_data);
			_type_change_before.SetProper(a_chara_data._type_data._proper, -1);
			// The item effect holds the target type id. -1 means the character's type from master
			// data.
			int t_type = _item_data._effect;
			if(t_type == -1){
				GameLib.CharaMasterData t_master_data = GameLib.GameMgr.GetInstance().GetCharaMasterData(a_chara_data._chara_id);
				t_type = t_master_data._type;
			}
			StdChara.TypeData t_type_data = GameMgr.GetInstance().GetGrowTypeData(t_type);
			_type_change_after.SetProper(t_type_data._proper, -1);
		}
		else if(_type == TYPE.SV_RANK_UP){
			// a_num here is the clamped count, the same as _use_num.
			tmp_UpdateUseNum_CharaRankGeneralParts(a_num, a_chara_data);
		}

		return true;
	}

	/// <summary>
	/// Rarity after the gift is the current rarity plus the count, capped by
	/// MAX_CHARA_RARITY_LIMIT. The cost adds one step per item from the current rarity upward:
	/// rarity 3 and 2 used give cost(3)+cost(4).
	/// </summary>
	private void tmp_UpdateUseNum_CharaRankGeneralParts(int a_num, StdChara.CharaDataEx a_chara_data = null)
	{
		int chara_rarity = a_chara_data._rarity + a_num;
		int max_rarity = int.Parse(Def.GetConstData(Def.MAX_CHARA_RARITY_LIMIT));
		if(chara_rarity > max_rarity)
		{
			chara_rarity = max_rarity;
		}

		_sv_rank_up_rarity_before.SetRarity(a_chara_data);
		_sv_rank_up_rarity_after.SetRarity(chara_rarity, 1);

		long use_gold = UserData.GetGold(false);
		long cost = 0;
		for (int i = 0; i < a_num; i++)
		{
			cost += GetSVenusCost(a_chara_data._rarity + i);
		}
		string cost_text = string.Format("{0:#,0}Ｇ", cost);

		_sv_rank_up_use_gold.SetText(cost_text);

		// Both buttons are disabled when held gold is below the total cost, and enabled otherwise.
		if(use_gold < cost)
		{
			_button_present_single._invalid_flg = true;
			_button_present_multi._invalid_flg = true;
		}
		else
		{
			_button_present_single._invalid_flg = false;
			_button_present_multi._invalid_flg = false;
		}
			
		// The gold-after line is held gold minus cost.
		_sv_rank_up_gold_before.SetText(string.Format("{0:#,0}Ｇ", use_gold));
		_sv_rank_up_gold_after.SetText(string.Format("{0:#,0}Ｇ", (use_gold-cost)));
	}

	/// <summary>
	/// A cost comes only when the parameter's exact runtime type is CharaPresent, using type
	/// equality rather than `is`. Otherwise, as in the tutorial, each step costs 0.
	/// </summary>
	private long GetSVenusCost(int chara_rarity)
	{
		if(_object_param.GetType() == typeof(CharaPresent))
		{
			return ((CharaPresent)_object_param).GetSVenusCost(chara_rarity);
		}
		return 0;
	}

	/// <summary>
	/// Relative change to the current count. Clamping is left to UpdateUseNum, so 3 with -5 added
	/// becomes 0.
	/// </summary>
	public void AddUseNum(int a_add, StdChara.CharaDataEx a_chara_data = null)
	{
		UpdateUseNum(_use_num + a_add, a_chara_data);
	}
}
}
