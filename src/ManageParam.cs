/// <summary>
/// 	パラメータ種別: the keys of CharaDataEx._param that PresetParam shows (0-3 the four match stats, 4 the one with a board bonus only).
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
