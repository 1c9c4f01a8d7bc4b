/*
 * Detail panel for one appearance. SetParam shows the character's current stats plus the
 * appearance's four added values, and the linked skill's emblem, name and text. It then picks the
 * passive view, the active view or neither. On and Off act only when the panel's active state
 * would actually change; each calls the optional _on or _off handler before toggling the object.
 */
using UnityEngine;

namespace Chara
{
	public class CharaAppearanceDetail : ConfirmBase {
		[SerializeField] private PresetParam _param;
		[SerializeField] private GameObject _obj_passive;
		[SerializeField] private GameObject _obj_active;

		[Header("■共通")]
		[SerializeField] private SkillRarityEmblem _rarity_emblem;
		[SerializeField] private TextUnit _text_skill_name;
		[SerializeField] private TextUnit _text_skill_text;

		[Header("■パッシブ")]
		[SerializeField] private TextUnit[] _text_passive_param;

		[Header("■アクティブ")]
		[SerializeField] private TextUnit _text_skill_cost;

		/// <summary>
		/// スキル情報設定
		/// </summary>
		/// <param name="a_appearance_data">Appearance data.</param>
		/// <param name="a_chara_data">Chara data.</param>
		public void SetParam(StdChara.AppearanceData a_appearance_data, StdChara.CharaDataEx a_chara_data)
		{
			//現在のパラメータ
			_param.SetParam(a_chara_data, true);

			//追加パラメータ
			int[] add_parames = new int[]
			{
				a_appearance_data._shoot,
				a_appearance_data._dribble,
				a_appearance_data._pass,
				a_appearance_data._technic,
			};
			_param.SetPlusParam(add_parames, false, PresetParam.PARAM_TYPE.APPEARANCE);

			//スキル情報
			SkillData skill_data = GameLib.GameMgr.GetInstance().GetSkillData(a_appearance_data._skill_id);

			//スキル名
			_rarity_emblem.SetType(skill_data, true, SkillRarityEmblem.ICON_TYPE.SMALL);
			_text_skill_name.SetText(skill_data._skill_name);
			_text_skill_text.SetText(skill_data._skill_text);

			//パッシブ orアクティブ
			if (a_appearance_data._skill_id == -1)
			{
				// A skill id of -1 hides both the passive section and the active section.
				_obj_passive.SetActive(false);
				_obj_active.SetActive(false);
			}
			else if (skill_data.IsPassive)
			{
				_obj_passive.SetActive(true);
				_obj_active.SetActive(false);

				// Maps display row i to skill parameter index idx[i]. A positive value such as 5
				// shows its row as "+5" and tints that stat yellow. Zero or less hides the row and
				// resets the tint to white.
				int[] idx = new int[] { 0, 1, 2, 3 };
				for (int i = 0; i < idx.Length; ++i)
				{
					if (0 < skill_data.PassiveData._param[idx[i]])
					{
						_text_passive_param[i].transform.parent.gameObject.SetActive(true);
						_text_passive_param[i].SetText("+" + skill_data.PassiveData._param[idx[i]]);
						_param.SetColor(PresetParam.PARAM_TYPE.SKILL, idx[i], "#FFFA00");
					}
					else
					{
						_text_passive_param[i].transform.parent.gameObject.SetActive(false);
						_param.SetColor(PresetParam.PARAM_TYPE.SKILL, idx[i], "#FFFFFF");
					}
				}
			}
			else if (skill_data.IsActive)
			{
				_obj_passive.SetActive(false);
				_obj_active.SetActive(true);

				_text_skill_cost.SetText(skill_data.ActiveData.GetCostStr());
			}
		}

		public override void On()
		{
			// Returns early when the panel is already shown, so _on runs only on a change from
			// hidden to shown.
			if ((IsActive()))
			{
				return;
			}

			if (_on != null)
			{
				_on();
			}

			gameObject.SetActive(true);
		}

		public override void Off()
		{
			if (!(IsActive()))
			{
				return;
			}

			if (_off != null)
			{
				_off();
			}

			gameObject.SetActive(false);
		}
	}
}
