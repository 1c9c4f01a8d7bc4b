/*
 * Describes one appearance of a character: its pose and costume, a parameter map, main and sub
 * skills, stage data, and two uniform IDs, _uniform_id and _gk_uniform_id.
 */
using System.Collections.Generic;

public class CharaAppearanceDataM {
	public int                                       _chara_id;
	public string                                    _name = string.Empty;
	public string                                    _about = string.Empty;
	public int                                       _pose;
	public int                                       _costume;
	public Dictionary<int, int>                      _param = new Dictionary<int, int>();
	/// <summary>
	/// -1 is the value when no skill ID is given; the same holds for the sub skill below.
	/// </summary>
	public int                                       _skill_id = -1;
	public SkillData                                 _skill_data;
	public int                                       _sub_skill_id = -1;
	public SkillData                                 _sub_skill_data;
	public int 										 _uniform_id;
	public int 										 _gk_uniform_id;
	public List<StdChara.AppearanceData.AppearanceStageData>  _stage_data = new List<StdChara.AppearanceData.AppearanceStageData>();


	public CharaAppearanceDataM() { }

	public int GetUniformId(CHARA_UNIFORM_INDEX uniform_index = CHARA_UNIFORM_INDEX.NORMAL) {

		// Only NORMAL selects _uniform_id. Any other index returns _gk_uniform_id.
		if(uniform_index == CHARA_UNIFORM_INDEX.NORMAL) {
			return _uniform_id;
		} else {
			return _gk_uniform_id;
		}

	}

	/// <summary>
	/// This changes only the normal uniform; _gk_uniform_id has no setter here.
	/// </summary>
	public void SetUniformId(int uniform_id) {
		_uniform_id = uniform_id;
	}
}
