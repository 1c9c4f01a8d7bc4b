/// <summary>
/// ユニフォームカラー種別.
/// </summary>
public enum UNIFORM_COLOR_TYPE
{
	TYPE_0,
	TYPE_1,
	TYPE_2,
	TYPE_3,
	TYPE_4,
	TYPE_5,
	TYPE_6,

	/// <summary>
	/// TYPE_NUM equals 7 and counts TYPE_0 through TYPE_6.
	/// </summary>
	TYPE_NUM,
	/// <summary>
	/// This is an alias for TYPE_6 and not a new value, so it shares the value 6 and adds nothing
	/// to TYPE_NUM.
	/// </summary>
	TYPE_ENEMEY_ONLY = TYPE_6,
}

/// <summary>
/// ユニフォームID識別子.
/// </summary>
public enum UNIFORM_ID_DEF
{
	NORMAL = 1,  //! ノーマル.
	GK     = 2,  //! GK.
	ENEMY_NORMAL = 3, //! 対戦相手用ノーマル.
	ENEMY_GK     = 4, //! 対戦相手用GK.
}
