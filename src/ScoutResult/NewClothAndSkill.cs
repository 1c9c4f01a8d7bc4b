/*
 * Passes skill, cloth-skill and cloth data to three display components. The cloth-skill and cloth
 * displays are shown one at a time, each setter hiding the other, while the skill display's
 * visibility is left alone.
 */
using UnityEngine;

namespace ScoutResult{
public class NewClothAndSkill : MonoBehaviour {

	[SerializeField]
	NewSkillDisp		_skillDisp = null;
	[SerializeField]
	NewClothSkillDisp	_clothSkillDisp = null;
	[SerializeField]
	NewClothDisp		_clothDisp = null;

	public void SetSkillData( SkillData	skillData){
		_skillDisp.SetData(skillData);
	}
	public void SetClothSkillData( SkillData	skillData){
		_clothSkillDisp.SetData(skillData);
		_clothSkillDisp.gameObject.SetActive(true);
		_clothDisp.gameObject.SetActive(false);
	}
	public void SetClothData( StdChara.AppearanceData newColth){
		_clothDisp.SetData(newColth);
		_clothSkillDisp.gameObject.SetActive(false);
		_clothDisp.gameObject.SetActive(true);
	}
}
}
