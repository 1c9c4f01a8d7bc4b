namespace map
{
	/// <summary>
	/// Constants of the league match state (GameMgr.GetLeagueState).
	/// </summary>
	public static class Def
	{
		/// リーグの試合状態. 1～4が試合中、5は結果待ち.
		public enum State
		{
			ACCEPT = 1,		// マッチング開始
			MATCHING = 2,	// マッチング中
			DISPATCHED = 3,	// 派遣し終わった状態
			HALFTIME = 4,	// ハーフタイム中
		}
	}
}
