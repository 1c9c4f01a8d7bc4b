/*
 * Holds a user's league setting, the chosen uniform color, filled either from a meta dictionary or
 * from a server string through ResStrParser.
 */
using System.Collections.Generic;

public class LeagueUserSettingDataI
{
	private int _user_id;
	private UNIFORM_COLOR_TYPE _select_uniform_color_type;


	public LeagueUserSettingDataI () {
	}

	public void  SetData_fromMetaObj(IDictionary<string, object> meta_obj)
	{
		// Starts from TYPE_0 before the meta values are applied.
		_select_uniform_color_type = UNIFORM_COLOR_TYPE.TYPE_0;
		Common.SetMemberValue_fromMetaObj(this, meta_obj);
	}

	public void SetData_fromString(string str) {
		_select_uniform_color_type = UNIFORM_COLOR_TYPE.TYPE_0;

		int selser = 0;
		_user_id = UserData.GetUserId();
		ResStrParser res_str_pser = new ResStrParser();
		res_str_pser.ImportString(str);
		// The string starts with a user ID that is read and thrown away; _user_id is taken from
		// UserData.GetUserId() instead, and the next value read is the color type.
		selser = res_str_pser.GetValInc<int>(selser);		//UserId分は飛ばす

		_select_uniform_color_type = res_str_pser.GetValInc<UNIFORM_COLOR_TYPE>(_select_uniform_color_type);
	}


	public int GetUserId() {
		return _user_id;
	}
	public void SetUserId(int user_id) {
		_user_id = user_id;
	}

	
	public UNIFORM_COLOR_TYPE GetSelectUniformColorType() {
		return _select_uniform_color_type;
	}
}
