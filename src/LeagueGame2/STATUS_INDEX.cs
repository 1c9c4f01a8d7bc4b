namespace LeagueGame2
{
	// CharaStatus 用のインデックス.
	public enum STATUS_INDEX
	{
		/// <summary>
		/// NONE is -1, so the stat values run from 0 to 3.
		/// </summary>
		NONE = -1 , 
		SHOOT ,
		DRIBBLE ,
		PASS ,
		TEC ,	// テクニック.
		/// <summary>
		/// NUM equals 4, the number of stat values, which suits sizing a per-stat array.
		/// </summary>
		NUM ,
	}
}
