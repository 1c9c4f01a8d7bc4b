namespace LeagueGame2
{
	// 試合戦略識別用.
	public enum TEAM_STRATEGY
	{
		CENTRAL_BREAK_THROUGH = 0 ,// セントラル突破型.
		SIDE_ATTACK_UPPER ,	// サイド攻撃型（上）
		SIDE_ATTACK_LOWER ,	// サイド攻撃型（下）

		/// <summary>
		/// MAX equals 3, the number of strategies, and is not itself a strategy.
		/// </summary>
		MAX,				// 戦略の種類max=3.
		CENTER_BREAK = CENTRAL_BREAK_THROUGH,	// 旧名.
	}
}
