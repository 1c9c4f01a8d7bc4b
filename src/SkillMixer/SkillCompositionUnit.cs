/*
 * Shows one skill in the mixer with its name, count, description and passive parameter bonuses,
 * alongside a plus-minus selector capped at the given maximum. Init stores the skill, sets the cap
 * and resets the selector to 0 before SetParam draws the texts. GetNum reports the selector value,
 * not the stored maximum.
 */
using UnityEngine;

namespace SkillMixer {
	public class SkillCompositionUnit : MonoBehaviour {

		[SerializeField] private TextUnit _text_skill_name;
		[SerializeField] private TextUnit _text_skill_text;
		[SerializeField] private TextUnit[] _text_skill_param;


		[SerializeField] private PlusMinusBehaviourShere _plus_minus_btn;

		SkillData		_skill_data;
		int 			_num;

		GameObject _obj_param_back;

		public void Init( SkillData a_skill_data, int a_max_val )
		{
			// _num holds the maximum and appears after the name, e.g. "Name ×3"; it does not
			// follow the selector.
			_num = a_max_val;

			_plus_minus_btn.MaxVal = a_max_val;
			
			_skill_data = a_skill_data;

			_plus_minus_btn.SetVal(0);
			SetParam();
		}


		public void SetParam()
		{
			_text_skill_name.SetText(_skill_data._skill_name + " ×" + _num.ToString() );
	        _text_skill_text.SetText(_skill_data._skill_text);

			// status_back is looked up once and cached; this code only ever shows it, for passive
			// skills, and never hides it.
			if( _obj_param_back == null ){
				_obj_param_back = Common.GetFindGameObj_formPath( gameObject, "status_back");
			}
			if( ( _skill_data.IsPassive == true ) && _obj_param_back != null )
			{
				_obj_param_back.SetActive(true);
			}

			int[] _params = new int[]{(int)ObjectIcon.PARAM.SHOOT, (int)ObjectIcon.PARAM.DRIBBLE, (int)ObjectIcon.PARAM.PASS, (int)ObjectIcon.PARAM.TECHNIC};

			// _text_skill_param must have at least four entries, in the order SHOOT, DRIBBLE, PASS,
			// TECHNIC (passive param slots 0-3, as CharaSkillEquipUnit shows them).
			for(int i=0 ; i < _params.Length ; i++)
			{
				// Each slot's parent starts hidden and is shown only for a passive skill with a
				// positive bonus, e.g. a SHOOT bonus of 5 shows "+5".
				_text_skill_param[i].transform.parent.gameObject.SetActive(false);
				//パッシブスキルの場合と上昇パラメータがある場合のみ表示
				if( (_skill_data.IsPassive == true) && (_skill_data.PassiveData._param[_params[i]] > 0) )
				{
					_text_skill_param[i].transform.parent.gameObject.SetActive(true);
					_text_skill_param[i].SetText("+" + _skill_data.PassiveData._param[_params[i]]);
				}
			}
	        
		}

		public int GetNum()
		{
			return _plus_minus_btn.Val;
		}

		public PlusMinusBehaviourShere GetPlusMinusBehaviour()
		{
			return _plus_minus_btn;
		}

		public SkillData GetSkillData()
		{
			return _skill_data;
		}
		


	}
}
