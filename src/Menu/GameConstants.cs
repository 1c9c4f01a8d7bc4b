/// <summary>
/// Item ids, as far as the menu reads them: LIFE is the heart, the item of id 1.
/// </summary>
public static class GameConstants
{
	public enum ItemID
	{
		LIFE = 1,
	}
}
