/// <summary>
/// リーグ競技.
/// </summary>
public enum LEAGUE_TYPE
{
	/// <summary>
	/// NONE is -1, so NORMAL takes 0 and EXHIBTION takes 1.
	/// </summary>
	NONE		= -1,
	NORMAL		, //!< 通常競技.
	EXHIBTION	, //!< 個人戦ガチ勝負
}

/// <summary>
/// リーグゲームモード.
/// </summary>
public enum LEAGUE_GAME_MODE
{
	NORMAL	, //!< 通常モード.
	MIRA	, //!< ミラモード.
	ARCHE	, //!< アルケモード.
}

/// <summary>
/// リーグプレイモード.
/// </summary>
public enum LEAGUE_PLAY_MODE
{
	MANUAL   , //!< マニュアルモード.
	SEMIAUTO , //!< オートモード.
	SKIP     , //!< スキップモード.
}
