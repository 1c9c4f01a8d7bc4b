/*
 * Master record for a character's profile, its base and maximum stats, its facility values and its
 * display settings, all filled by name from a meta dictionary through the shared reflective
 * setter.
 */
using System.Collections.Generic;

public class CharaDataM
{
	public int _chara_id;
	public string _name;
	public string _furigana;
	public string _ruby;
	public int _rarity;
	public int _rank; 
	public int _type;
	public int _shoot;
	public int _dribble;
	public int _pass;
	public int _technic;
	public int _stamina;
	public int _recovery;
	public int _company;
	public int _stadium;
	public int _clubhouse;
	public int _max_shoot;
	public int _max_dribble;
	public int _max_pass;
	public int _max_technic;
	public string _good_item;
	public string _hate_item;
	public int _job_id;
	public string _release_date;
	public int _venus_skill_id;
	public int _skin_type;
	/// <summary>
	/// _rotate_flg and _bust_type start at 1 before any meta values are applied.
	/// </summary>
	public int _rotate_flg = 1; // 売店見せる際に、コロは回転させてあげて  21は左上向きで
	public int _bust_type = 1;  // 売店のボイス見るフィニッシュ時の半身のBの時、21は真正面

	public CharaDataM() { }

	public void  SetData_fromMetaObj(IDictionary<string, object> meta_obj)
	{
		Common.SetMemberValue_fromMetaObj(this, meta_obj);
	}
	/// <summary>
	/// CharaUtil receives the chosen color and keeper flag along with this record's _skin_type and
	/// _bust_type, so the result also depends on those two fields.
	/// </summary>
	public string GetUniformId3(UNIFORM_COLOR_TYPE uniform_color_type, bool is_keeper) {
		return CharaUtil.CreateUniformId3(uniform_color_type, is_keeper, _skin_type, _bust_type);
	}
}
