/*
 * Draws one skill slot of a character in one of three states: locked, empty or holding a skill.
 * SetParam wires the slot's buttons with the skill as payload, then picks the state from the skill
 * data: null means locked, a skill id of -1 means empty, anything else is drawn with its emblem,
 * name, cost and seal.
 */
using UnityEngine;

namespace Chara
{
	public class CharaSkillFrameUnit : MonoBehaviour
	{
		[SerializeField]
		private GameObject _obj_equip;

		[SerializeField]
		private GameObject _obj_empty;

		[SerializeField]
		private GameObject _obj_lock;

		[SerializeField]
		private GameObject _obj_seal;

		[SerializeField]
		[Header("■装備中")]
		private SkillRarityEmblem _rarity_emblem;

		[SerializeField]
		private TextUnit _text_skill_name;

		[SerializeField]
		private TextUnit _text_skill_cost;

		[SerializeField]
		private ButtonAction _button_detail;

		[SerializeField]
		private ButtonAction _button_remove;

		[SerializeField]
		[Header("空")]
		private ButtonAction _button_equip;

		/// <summary>
		/// Every button gets the same skill data as payload, so callbacks can cast _user_param_obj
		/// back to SkillData; the remove and equip buttons may be absent and are skipped when null.
		/// </summary>
		public void SetParam(SkillData a_skill_data, StdChara.CharaDataEx a_chara_data, ButtonAction.DelegateFunc2 a_detail, ButtonAction.DelegateFunc2 a_remove, ButtonAction.DelegateFunc2 a_equip)
		{
			// The detail button is hidden on every call and is not turned back on here.
			_button_detail.gameObject.SetActive(false);
			_button_detail.SetDecisionState(ButtonAction.State.NONE);
			_button_detail.SetUserParamObj(a_skill_data);
			_button_detail.SetActionFunction2(a_detail);
			if (_button_remove != null)
			{
				_button_remove.SetDecisionState(ButtonAction.State.NONE);
				_button_remove.SetUserParamObj(a_skill_data);
				_button_remove.SetActionFunction2(a_equip);
			}
			if (_button_equip != null)
			{
				_button_equip.SetDecisionState(ButtonAction.State.NONE);
				_button_equip.SetUserParamObj(a_skill_data);
				_button_equip.SetActionFunction2(a_equip);
			}
			// Exactly one of the equip, empty and lock objects ends up active.
			if (a_skill_data == null)
			{
				_obj_equip.SetActive(false);
				_obj_empty.SetActive(false);
				_obj_lock.SetActive(true);
			}
			else if (a_skill_data._skill_id == -1)
			{
				_obj_equip.SetActive(false);
				_obj_empty.SetActive(true);
				_obj_lock.SetActive(false);
			}
			else
			{
				_obj_equip.SetActive(true);
				_obj_empty.SetActive(false);
				_obj_lock.SetActive(false);
				_rarity_emblem.SetType(a_skill_data);
				_text_skill_name.SetText(a_skill_data._skill_name);
				if (a_skill_data.IsActive)
				{
					_text_skill_cost.gameObject.SetActive(true);
					_text_skill_cost.SetText(a_skill_data.ActiveData.GetCostStr());
				}
				else
				{
					_text_skill_cost.gameObject.SetActive(false);
				}
				// The seal shows when the skill is not usable; it is set only with character data
				// and a seal object present, and the lock and empty paths leave it unchanged.
				if (a_chara_data != null && _obj_seal != null)
				{
					_obj_seal.SetActive(!a_skill_data.IsUse);
				}
			}
		}
	}
}
