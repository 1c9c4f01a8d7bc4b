/// <summary>
/// League states (GameMgr.SetLeagueState) set by the league result screens.
/// </summary>
public enum LeagueState
{
	LEAGUE_RESULT_BACK_LEAGUE_TOP = 7,	// リザルト済み: リーグトップに戻ったら情報を取り直す
}
