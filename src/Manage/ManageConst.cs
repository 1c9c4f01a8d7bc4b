// The constants StdManage uses unqualified (all cast to int). The values follow the field comments
// in StdManage: facility types are 社長室(0)、練習場(1)、クラブハウス(2) as in StdManage.Type,
// _view_list_flg is 0:表示する、1:管理チームに所属のため非表示、2:故障中のため非表示, and _act_type is
// 0:固定、1:ランダムログ.

public enum STAFF_TYPE
{
	NONE = -1,
	STAFF_COMPANY = 0,
	STAFF_STADIUM = 1,
	STAFF_CLUBHOUSE = 2,
}

public enum STAFF_LIST_FLG
{
	VIEW_ENABLE = 0,
	VIEW_NOT = 1,
	VIEW_INJURY = 2,
}

public enum SORT_STAFF_LIST
{
	SORT_COMPANY = 0,
	SORT_PRACTICE = 1,
	SORT_CLUBHOUSE = 2,
}

public enum CHARA_LOG_LIST_TYPE
{
	CHARA_LOG_LIST_COMPANY = 0,
	CHARA_LOG_LIST_STADIUM = 1,
	CHARA_LOG_LIST_CLUBHOUSE = 2,
}

public enum LOG_ACT_TYPE
{
	LOG_ACT_TYPE_FIXED = 0,
}

/// <summary>getManageBuildDataList: 0 the present levels, 1 the next levels (ManageManager passes 0 and 1).</summary>
public enum BUILD_DATA_LIST_TYPE
{
	BUILD_NOW_DATA = 0,
	BUILD_NEXT_DATA = 1,
}

/// <summary>_extend_flg of a build level: set on the levels that open a staff place.</summary>
public enum SET_EXTEND_FLG
{
	UP = 1,
}

/// <summary>Error code shown by the error panel when the server sends no facility data.</summary>
public enum ERROR_TYPE
{
	NODATA = 0,
}

public static class CharaConst
{
	/// <summary>A character's placement (_affiliation), as StdChara.AFFILIATION numbers the facilities.</summary>
	public enum AFFILIATION
	{
		MANAGE_COMPANY = StdChara.AFFILIATION.COMPANY,
		MANAGE_STADIUM = StdChara.AFFILIATION.STADIUM,
		MANAGE_CLUBHOUSE = StdChara.AFFILIATION.CLUBHOUSE,
		BISINESS = 0,	// 所属なし: SetSortAffiliationData ranks 0 by deck, 1-3 as facility staff
	}

	/// <summary>CharaDataEx.GetInjury(): 0 when not injured.</summary>
	public enum INJURY_TYPE
	{
		TRUE = 1,
	}
}
