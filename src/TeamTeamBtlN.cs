/// <summary>
/// チーム対抗戦フェーズ.
/// </summary>
public enum TEAM_BTL_PHASE
{
	/// <summary>
	/// NONE holds 0, so the phases in use run from 1 for ENTRY to 3 for REWARD.
	/// </summary>
	NONE   = 0, //!< なし.
	ENTRY     , //!< 事前準備.
	BTL       , //!< 競技中.
	REWARD    , //!< 結果発表
}

/// <summary>
/// チーム対抗戦-ランク.
/// </summary>
public enum TEAM_BTL_RANK
{
	/// <summary>
	/// Ranks count upward from D at 0 to S++ at 7, so a higher rank always has a larger value.
	/// </summary>
	RANK_D = 0  , //!< Dランク
	RANK_C      , //!< Cランク
	RANK_B      , //!< Bランク
	RANK_A      , //!< Aランク
	RANK_AP     , //!< A+ランク
	RANK_S      , //!< Sランク
	RANK_SP     , //!< S+ランク
	RANK_SPP    , //!< S++ランク

	/// <summary>
	/// NUM equals 8, the count of ranks; it can size arrays or bound loops but is not itself a
	/// rank.
	/// </summary>
	NUM       , //!< ランク数.
}

/// <summary>
/// チーム対抗戦チーム種類.
/// </summary>
public enum TEAM_BTL_TEAM_ID
{
	/// <summary>
	/// NONE is 0, so TEAM1 is 1 and TEAM2 is 2.
	/// </summary>
	NONE = 0, //!< みが設定.
	TEAM1   , //!< チーム1.
	TEAM2   , //!< チーム2.
}
