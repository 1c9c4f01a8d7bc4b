/*
 * Shows one owned skill item in a list row and lets the player equip it or buy more of it. Init
 * stores the character id and item, looks up the skill from the item's effect, wires the equip and
 * buy buttons, switches to equip mode, then calls SetParam. SetParam binds the skill to the
 * character's data, fills the name, count, cost and passive bonuses, and shows at most one of the
 * _button entries based on the character's equip check. UpdateData swaps only the item and its
 * texts, and SetMode switches between the equip and buy panels.
 */
using UnityEngine;

namespace Chara
{
	public class CharaSkillEquipUnit : MonoBehaviour
	{
		[SerializeField]
		private SkillRarityEmblem _skill_rarity_emblem;

		[SerializeField]
		private TextUnit _text_skill_name;

		[SerializeField]
		private TextUnit _text_skill_text;

		[SerializeField]
		private TextUnit _text_skill_cost;

		[SerializeField]
		private TextUnit[] _text_skill_param;

		[SerializeField]
		private ButtonAction[] _button;

		[SerializeField]
		private ButtonAction _button_buy;

		[SerializeField]
		private GameObject _obj_equip;

		[SerializeField]
		private GameObject _obj_buy;

		/// <summary>
		/// Character id that SetParam uses to fetch character data; Init must run before SetParam,
		/// which also needs _skill_data.
		/// </summary>
		private int _man_id;

		private ItemManager.ItemData _item_data;

		private SkillData _skill_data;

		/// <summary>
		/// Child "status_back", found on first use and cached; if the find fails it stays null and
		/// is retried on each SetParam.
		/// </summary>
		private GameObject _obj_param_back;

		public void Init(int a_man_id, ItemManager.ItemData a_item_data, ButtonAction.DelegateFunc2 a_equip, ButtonAction.DelegateFunc2 a_buy)
		{
			_man_id = a_man_id;
			_item_data = a_item_data;
			_skill_data = GameLib.GameMgr.GetInstance().GetSkillData(a_item_data._effect);
			// _button[0] is the equip button; its payload is the item data, while the buy button's
			// payload is the skill id, so the two callbacks receive different types.
			_button[0].SetDecisionState(ButtonAction.State.NONE);
			_button[0].SetUserParamObj(_item_data);
			_button[0].SetActionFunction2(a_equip);
			_button_buy.SetDecisionState(ButtonAction.State.NONE);
			_button_buy.SetUserParamObj(_skill_data._skill_id);
			_button_buy.SetActionFunction2(a_buy);
			// Buy is disabled when the item's _g_ball is zero or negative.
			_button_buy._invalid_flg = _item_data._g_ball <= 0;
			// The mode is set before SetParam, so the row always opens on the equip panel.
			SetMode(CharaSkill.MODE.EQUIP);
			SetParam();
		}

		public void SetParam()
		{
			StdChara.CharaDataEx charaData = GameLib.GameMgr.GetInstance().GetCharaData(_man_id);
			// Owned count is looked up by the item id as a string.
			int itemNum = Singleton<UserItemHolder>.GetInstance().GetItemNum(_item_data._item_id.ToString());
			_skill_data.SetCharaData(charaData);
			_skill_rarity_emblem.SetType(_skill_data);
			// Name carries the owned count, e.g. a name with 3 owned becomes "name ×3".
			_text_skill_name.SetText(_skill_data._skill_name + " ×" + itemNum);
			_text_skill_text.SetText(_skill_data._skill_text);
			// status_back holds the passive bonus rows.
			if (_obj_param_back == null)
			{
				_obj_param_back = Common.GetFindGameObj_formPath(base.gameObject, "status_back");
			}
			// Active shows the cost and hides status_back, passive hides the cost and shows it,
			// sub-passive hides both; a skill of none of these kinds leaves both as they were.
			if (_skill_data.IsActive)
			{
				_text_skill_cost.gameObject.SetActive(true);
				_text_skill_cost.SetText(_skill_data.ActiveData.GetCostStr());
				if (_obj_param_back != null)
				{
					_obj_param_back.SetActive(false);
				}
			}
			else if (_skill_data.IsPassive)
			{
				_text_skill_cost.gameObject.SetActive(false);
				if (_obj_param_back != null)
				{
					_obj_param_back.SetActive(true);
				}
			}
			else if (_skill_data.IsSubPassive)
			{
				_text_skill_cost.gameObject.SetActive(false);
				if (_obj_param_back != null)
				{
					_obj_param_back.SetActive(false);
				}
			}
			// Row i reads passive param i, so _text_skill_param needs at least four entries.
			int[] array = new int[4]
			{
				0,
				1,
				2,
				3
			};
			for (int i = 0; i < array.Length; i++)
			{
				// Each row is hidden first and shown only for a passive skill with a positive
				// value, e.g. a param of 5 shows "+5".
				_text_skill_param[i].transform.parent.gameObject.SetActive(false);
				if (_skill_data.IsPassive && _skill_data.PassiveData._param[array[i]] > 0)
				{
					_text_skill_param[i].transform.parent.gameObject.SetActive(true);
					_text_skill_param[i].SetText("+" + _skill_data.PassiveData._param[array[i]]);
				}
			}
			// Every button is hidden so that at most one is shown below.
			ButtonAction[] button = _button;
			foreach (ButtonAction buttonAction in button)
			{
				buttonAction.gameObject.SetActive(false);
			}
			// POSSIBLE shows the equip button at index 0 and IMPOSSIBLE_SAME shows index 1; any
			// other result shows no button.
			StdChara.CharaDataEx.EQUIP num = charaData.IsEquipSkill(_skill_data);
			if (num == StdChara.CharaDataEx.EQUIP.POSSIBLE)
			{
				_button[0].gameObject.SetActive(true);
			}
			else if (num == StdChara.CharaDataEx.EQUIP.IMPOSSIBLE_SAME)
			{
				_button[1].gameObject.SetActive(true);
			}
			else if (num == StdChara.CharaDataEx.EQUIP.IMPOSSIBLE_RARITY)
			{
				// Rarity picks the button: 2, 3, 4 and 5 use the same index, 7 uses index 6 and 6
				// uses index 7; any other rarity shows none.
				if (_skill_data._skill_rarity == 2)
				{
					_button[2].gameObject.SetActive(true);
				}
				else if (_skill_data._skill_rarity == 3)
				{
					_button[3].gameObject.SetActive(true);
				}
				else if (_skill_data._skill_rarity == 4)
				{
					_button[4].gameObject.SetActive(true);
				}
				else if (_skill_data._skill_rarity == 5)
				{
					_button[5].gameObject.SetActive(true);
				}
				else if (_skill_data._skill_rarity == 7)
				{
					_button[6].gameObject.SetActive(true);
				}
				else if (_skill_data._skill_rarity == 6)
				{
					_button[7].gameObject.SetActive(true);
				}
			}
		}

		/// <summary>
		/// Refreshes the item, skill, emblem, name with count, text and cost only; it does not bind
		/// the skill to the character or touch the buttons, bonus rows or status_back, so SetParam
		/// is needed for those.
		/// </summary>
		public void UpdateData(ItemManager.ItemData a_item_data)
		{
			_item_data = a_item_data;
			_skill_data = GameLib.GameMgr.GetInstance().GetSkillData(a_item_data._effect);
			int itemNum = Singleton<UserItemHolder>.GetInstance().GetItemNum(_item_data._item_id.ToString());
			_skill_rarity_emblem.SetType(_skill_data);
			_text_skill_name.SetText(_skill_data._skill_name + " ×" + itemNum);
			_text_skill_text.SetText(_skill_data._skill_text);
			if (_skill_data.IsActive)
			{
				_text_skill_cost.gameObject.SetActive(true);
				_text_skill_cost.SetText(_skill_data.ActiveData.GetCostStr());
			}
			else
			{
				_text_skill_cost.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// EQUIP shows the equip panel; every other mode shows the buy panel.
		/// </summary>
		public void SetMode(CharaSkill.MODE a_mode)
		{
			if (a_mode == CharaSkill.MODE.EQUIP)
			{
				_obj_equip.SetActive(true);
				_obj_buy.SetActive(false);
			}
			else
			{
				_obj_equip.SetActive(false);
				_obj_buy.SetActive(true);
			}
		}
	}
}
