/*
 * Fills a character's skill slots and opens a detail panel for a chosen skill. Init stores the
 * parent screen and character id, then calls UpdateData, which must not run before Init. The first
 * slot takes the current appearance's skill and the others take the first learned skill matching a
 * learn rarity, plus an optional extra frame.
 */
using UnityEngine;

namespace Chara
{
	public class CharaSkillStatus : MonoBehaviour
	{
		[SerializeField]
		private CharaSkillDetail _skill_detail;

		[SerializeField]
		private CharaSkillFrameUnit[] _skill_frame;

		[SerializeField]
		private CharaSkillFrameUnit _venus_skill_frame;

		[SerializeField]
		private NumberDisp _token;

		private CharaSkill _parent;

		private int _man_id;

		public void Init(CharaSkill a_parent, int a_man_id)
		{
			_parent = a_parent;
			_man_id = a_man_id;
			UpdateData();
		}

		public void UpdateData()
		{
			StdChara.CharaDataEx charaData = GameLib.GameMgr.GetInstance().GetCharaData(_man_id);
			_token.updateDisp();
			// Slot keys: -1 reads the appearance skill, the rest match _lern_rarity; six keys, so
			// _skill_frame needs six frames, and a slot with no match gets null and is drawn
			// locked.
			int[] array = new int[6]
			{
				-1,
				3,
				4,
				5,
				6,
				7
			};
			for (int i = 0; i < array.Length; i++)
			{
				SkillData skillData = null;
				if (array[i] == -1)
				{
					skillData = charaData._now_appearance_data._skill_data;
				}
				else
				{
					foreach (SkillData item in charaData._lern_skill)
					{
						if (item._lern_rarity == array[i])
						{
							skillData = item;
							break;
						}
					}
				}
				// Detail opens the panel for the slot's skill, remove does nothing, and equip
				// passes the skill's _man_id to the parent's SetEquip.
				_skill_frame[i].SetParam(skillData, charaData, delegate(ButtonAction a_self)
				{
					OpenSkillDetail((SkillData)a_self._user_param_obj);
				}, delegate
				{
				}, delegate(ButtonAction a_self)
				{
					_parent.SetEquip(((SkillData)a_self._user_param_obj)._man_id);
				});
			}
			// The extra frame is optional and only its detail button does anything.
			if (_venus_skill_frame != null)
			{
				_venus_skill_frame.SetParam(charaData._venus_skill, charaData, delegate(ButtonAction a_self)
				{
					OpenSkillDetail((SkillData)a_self._user_param_obj);
				}, delegate
				{
				}, delegate
				{
				});
			}
			// The detail panel is closed after each refresh.
			_skill_detail.Off();
		}

		/// <summary>
		/// Character data is fetched again here, so the panel reflects the current state.
		/// </summary>
		public void OpenSkillDetail(SkillData a_skill_data)
		{
			StdChara.CharaDataEx charaData = GameLib.GameMgr.GetInstance().GetCharaData(_man_id);
			_skill_detail.SetParam(a_skill_data, charaData);
			_skill_detail.On();
		}
	}
}
