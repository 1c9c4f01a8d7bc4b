/*
 * Fills one detail panel from a SkillData: the emblem icon, name and text, plus either an active
 * skill's stamina cost and stat requirements or a passive skill's stat bonuses. The order of the
 * four types entries, shoot, dribble, pass and technic, sets which _text_requirement and
 * _text_param element shows each stat.
 */
using UnityEngine;
using GameLib;

public class SkillRarityEmblemDetail : MonoBehaviour
{
	[SerializeField]
	private SkillRarityEmblem	_skill_rarity_emblem;
	[SerializeField]
	private GameObject			_obj_active;
	[SerializeField]
	private GameObject			_obj_passive;
	[SerializeField]
	private TextUnit[]			_text_param;
	[SerializeField]
	private TextUnit			_text_cost;
	[SerializeField]
	private TextUnit			_text_skill_name;
	[SerializeField]
	private TextUnit			_text_skill_text;
	[SerializeField]
	private TextUnit[]			_text_requirement;
	
	public void SetData(SkillData a_skill_data, bool a_appearance_skill = false)
	{
		int[] types = new int[]{
			(int)GameLogicData.PARAM.SHOOT,
			(int)GameLogicData.PARAM.DRIBBLE,
			(int)GameLogicData.PARAM.PASS,
			(int)GameLogicData.PARAM.TECHNIC
		};

		// エンブレム
		_skill_rarity_emblem.SetType(a_skill_data, false, SkillRarityEmblem.ICON_TYPE.SMALL);


		_obj_active.SetActive(a_skill_data.IsActive);
		_obj_passive.SetActive(a_skill_data.IsPassive);
		if (a_skill_data.IsActive)
		{
			// 消費スタミナ
			var active_data = a_skill_data.ActiveData;
			_text_cost.SetText(active_data.GetCostStr());

			// 使用条件
			int unconditional = 0;
			bool can_use = false;

			for (int i = 0; i < types.Length; ++i)
			{
				int param = active_data.GetRequirementParam(types[i]);
				// A requirement of 0 or missing hides that row and counts toward unconditional.
				if (param > 0)
				{
					_text_requirement[i].transform.parent.gameObject.SetActive(true);
					if (a_skill_data.ActiveData._chara_data != null)
					{
						// A met stat gets "#FFFFFF" with its Animator off; a short stat gets
						// "#FFDD00", its Animator on, and can_use set, which later shows
						// text_notFull.
						if(a_skill_data.ActiveData._chara_data._param[types[i]] >= param)
						{
							_text_requirement[i].SetColor(ColorManager.GetColor("#FFFFFF"));
							_text_requirement[i].SetText("" + param);

							var animation = _text_requirement[i].GetComponent<Animator>();
							if (animation != null)
							{
								animation.enabled = false;
							}
						}
						else
						{
							_text_requirement[i].SetColor(ColorManager.GetColor("#FFDD00"));
							_text_requirement[i].SetText("" + param);

							var animation = _text_requirement[i].GetComponent<Animator>();
							if (animation != null)
							{
								animation.enabled = true;
							}
							can_use = true;
						}
					}
					else
					{
						// Without character data each requirement is drawn the same way as a met
						// one.
						_text_requirement[i].SetColor(ColorManager.GetColor("#FFFFFF"));
						_text_requirement[i].SetText("" + param);

						var animation = _text_requirement[i].GetComponent<Animator>();
						if (animation != null)
						{
							animation.enabled = false;
						}
					}
				}
				else
				{
					_text_requirement[i].SetColor(ColorManager.GetColor("#FFFFFF"));
					_text_requirement[i].transform.parent.gameObject.SetActive(false);
					++unconditional;
				}
			}

			var requirement_root = Common.GetFindGameObj_formPath(_obj_active, "Requirement");
			if(requirement_root != null)
			{
				// The whole Requirement block is hidden when none of the four stats has a
				// requirement.
				requirement_root.SetActive((unconditional != types.Length));
			}
			var text_notFull = Common.GetFindGameObj_formPath(_obj_active, "Requirement/text_notFull");
			if(text_notFull != null)
			{
				text_notFull.SetActive(can_use);
			}
		}
		else if (a_skill_data.IsPassive)
		{
			var passive_data = a_skill_data.PassiveData;

			for (int i = 0; i < types.Length; ++i)
			{
				// Only positive bonuses are shown, as "+N"; for example 12 shows "+12".
				if (passive_data._param[types[i]] > 0)
				{
					_text_param[i].transform.parent.gameObject.SetActive(true);
					_text_param[i].SetText("+" + passive_data._param[types[i]]);
				}
				else
				{
					_text_param[i].transform.parent.gameObject.SetActive(false);
				}
			}
		}
		_text_skill_name.SetText(a_skill_data._skill_name);
		_text_skill_text.SetText(a_skill_data._skill_text, 18);
	}
}
