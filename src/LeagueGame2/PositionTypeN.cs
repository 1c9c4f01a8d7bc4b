namespace LeagueGame2
{
	// ポジション・カテゴリ.
	public enum POSITION_CATEGORY
	{
		/// <summary>
		/// These values are 0 to 3 and match the first four values of POSITION_TYPE.
		/// </summary>
		FW ,
		MF ,
		DF ,
		GK ,
	}

	// ポジションの種類.
	public enum POSITION_TYPE
	{
		// Category
		FW ,
		/// <summary>
		/// The first four values repeat the category order, so a category value can be used as a
		/// position type; the detailed positions begin at 4.
		/// </summary>
		MF ,
		DF ,
		GK ,
		// FW
		FW_CF ,
		FW_WG ,
		FW_ST ,
		// MF
		MF_OMF ,
		MF_DMF ,
		MF_SMF ,
		MF_CMF ,
		// DF
		DF_CB ,
		DF_SB ,
		DF_SW ,
	}
}
