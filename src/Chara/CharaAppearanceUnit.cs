/*
 * One row in the appearance list. Init keeps the parent screen, fills the row through UpdateData
 * and wires the equip, transfer and present buttons once. UpdateData can be called again later to
 * redraw stats, the favor gauge, the skill, the lock state and the worn state from new data. With
 * the tutorial flag set, the equip button calls a tutorial manager; otherwise it calls the
 * CharaAppearance passed as the object param. The key "0000" gets a present button in place of
 * transfer.
 */
using UnityEngine;

namespace Chara
{
	/// <summary>
	/// スキルユニット
	/// </summary>
	public class CharaAppearanceUnit : MonoBehaviour {
		[SerializeField] private TextUnit _text_name;
		[SerializeField] private TextUnit _text_text;
		[SerializeField] private GameObject _obj_use;
		[SerializeField] private GameObject _obj_lock;
		[SerializeField] private PresetParam _param;

		[Header("■スキル")]
		[SerializeField] private GameObject _obj_skill;
		[SerializeField] private SkillRarityEmblem _skill_rarity_emblem;
		[SerializeField] private TextUnit _text_skill_name;
		[SerializeField] private TextUnit _text_skill_cost;
		[SerializeField] private GameObject _obj_seal;

		[Header("■ボタン")]
		[SerializeField] private ButtonAction _button_equip;
		[SerializeField] private ButtonAction _button_used;
		[SerializeField] private ButtonAction _button_transfer;
		[SerializeField] private ButtonAction _button_present;

		CharaAppearance _parent;

		public void Init(object a_object_param, StdChara.AppearanceData a_appearance_data, bool a_used = false, StdChara.CharaDataEx a_chara_data = null, CharaAppearance a_parent = null, bool a_tutorial_flg = false)
		{
			_parent = a_parent;

			//データ更新
			UpdateData(a_appearance_data, a_used, a_chara_data);

			//決定ボタン
			_button_equip.SetDecisionState(ButtonAction.State.NONE);
			_button_equip.SetActionFunction(() =>
			{
				// a_object_param is cast to a different type in each branch. The caller must pass
				// a TutorialCharaManager when the flag is set and a CharaAppearance when it is
				// not.
				if (a_tutorial_flg)
				{
					TutorialCharaManager tutorial_chara_manager = (TutorialCharaManager)a_object_param;
					tutorial_chara_manager.ChangeAppearance();
				}
				else
				{
					// Marks the button invalid at once so a repeated tap does not start a second
					// equip. UpdateData clears the flag when it shows the equip button again.
					_button_equip._invalid_flg = true;
					CharaAppearance chara_appearance = (CharaAppearance)a_object_param;
					chara_appearance.ExeAppearanceEquip(a_appearance_data);
				}
			});

			//通常アピアランスの場合譲渡を押させないようにする
			if (_parent == null || a_appearance_data.Appearance == "0000")
			{
				// Transfer is hidden when there is no parent or when the key is "0000". Only
				// "0000" gets the present button, which switches the manager to the present tab on
				// the favor category.
				_button_transfer.gameObject.SetActive(false);

				if (a_appearance_data.Appearance == "0000")
				{
					_button_present.gameObject.SetActive(true);
					_button_present.SetDecisionState(ButtonAction.State.DECISION);
					_button_present.SetActionFunction(() =>
					{
						CharaManager chara_manager = (CharaManager)CommonManager.Instance;
						chara_manager.ChangeTab(CharaMenu.MENU.PRESENT, ItemManager.CATEGORY.CHARA_FAVOR);
					});
				}
				else
				{
					_button_present.gameObject.SetActive(false);
				}
			}
			else
			{
				_button_transfer.gameObject.SetActive(true);
				_button_transfer.SetDecisionState(ButtonAction.State.DECISION);
				_button_transfer.SetActionFunction(() =>
				{
					_parent.OpenTransfer(a_appearance_data);
				});
				// A locked entry (_lock == 1) keeps the transfer button visible but marks it
				// invalid.
				_button_transfer._invalid_flg = a_appearance_data._lock == 1;
				_button_present.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="a_appearance_data">Appearance data.</param>
		/// <param name="a_used">If set to <c>true</c> used.</param>
		public void UpdateData(StdChara.AppearanceData a_appearance_data, bool a_used = false, StdChara.CharaDataEx a_chara_data = null)
		{
			_text_name.SetText(a_appearance_data._name);

			if (_text_text != null)
			{
				_text_text.SetText(a_appearance_data._about, 16);
			}

			_obj_use.SetActive(a_used);

			int[] params_ = new int[]
			{
				a_appearance_data._shoot,
				a_appearance_data._dribble,
				a_appearance_data._pass,
				a_appearance_data._technic,
				a_appearance_data._stamina,
			};
			// Passes five values here, including stamina, while the detail panel adds only four.
			_param.SetPlusParam(params_, true, PresetParam.PARAM_TYPE.TOTAL);
			_param.SetFavorGauge(a_appearance_data._favor, a_appearance_data._max_favor, false, SpriteUtil.BarSpriteRenderer.DIR.VERTICAL, false, true);

			// A missing skill hides the whole skill block. Otherwise the cost text shows only for
			// an active skill.
			SkillData skill_data = GameLib.GameMgr.GetInstance().GetSkillData(a_appearance_data._skill_id);
			if (skill_data != null)
			{
				skill_data.SetCharaData(a_chara_data);

				if (skill_data.IsActive)
				{
					_text_skill_cost.gameObject.SetActive(true);
					_text_skill_cost.SetText(skill_data.ActiveData.GetCostStr());
				}
				else
				{
					_text_skill_cost.gameObject.SetActive(false);
				}

				//スキル情報
				_obj_skill.SetActive(true);
				_skill_rarity_emblem.SetType(skill_data, true, SkillRarityEmblem.ICON_TYPE.SMALL);
				_text_skill_name.SetText(skill_data._skill_name);
			}
			else
			{
				_obj_skill.SetActive(false);
			}

			//ロック中
			if (a_appearance_data._lock == 1)
			{
				// A locked row hides both the equip button and the used button. An unlocked row
				// shows used when the appearance is worn and equip otherwise.
				_obj_lock.SetActive(true);

				//設定のみ不可
				_button_equip.gameObject.SetActive(false);
				_button_used.gameObject.SetActive(false);
			}
			else
			{
				_obj_lock.SetActive(false);

				if (a_used)
				{
					_button_equip.gameObject.SetActive(false);
					_button_used.gameObject.SetActive(true);
				}
				else
				{
					_button_equip.gameObject.SetActive(true);
					_button_equip._invalid_flg = false;
					_button_used.gameObject.SetActive(false);
				}
			}

			if (_obj_seal != null)
			{
				_obj_seal.SetActive(!a_appearance_data._skill_data.IsUse);
			}

			// Re-applies transfer visibility on every update. The button hides once _favor reaches
			// _max_favor: 100 of 100 hides it, while 99 of 100 shows it.
			if ((_parent != null) && (a_appearance_data.Appearance != "0000"))
			{
				_button_transfer.gameObject.SetActive(!(a_appearance_data._favor >= a_appearance_data._max_favor));
				_button_transfer._invalid_flg = a_appearance_data._lock == 1;
			}
		}
	}
}
