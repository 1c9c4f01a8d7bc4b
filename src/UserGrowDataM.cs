/*
 * Master record pairing a level with an EXP value and the _add_act_max and _add_friend_max values,
 * set by name from a meta dictionary.
 */
using System.Collections.Generic;


public class UserGrowDataM {
	public int _lv;
	public long _exp;
	public int _add_act_max;
	public int _add_friend_max;


	public UserGrowDataM() {
	}

	public void  SetData_fromMetaObj(IDictionary<string, object> meta_obj)
	{
		Common.SetMemberValue_fromMetaObj(this, meta_obj);
	}
}
