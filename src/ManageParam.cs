/// <summary>
/// 	パラメータ種別: PresetParam's names for the keys 0-4 of CharaDataEx._param, in that order
/// 	(0-3 the four match stats; 4 stamina, which has a board bonus and no training).
/// </summary>
public static class ManageParam
{
	public enum KIND
	{
		SPEED,
		STAMINA,
		POWER,
		GUTS,
		WIST,
	}
}
