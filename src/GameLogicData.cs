// 試合ロジックの定義.
public static class GameLogicData
{
	// キャラのパラメータ（CharaDataEx._paramの添字）.
	public enum PARAM
	{
		/// <summary>
		/// Members take 0 to 3 in order, so reordering them changes the _param slot each one reads.
		/// </summary>
		SHOOT,
		DRIBBLE,
		PASS,
		TECHNIC,
	}
}
