/// <summary>
/// Shop item kinds, as far as the owner room reads them: V is the V-heart, the item of id 1.
/// </summary>
public static class StdShopItem
{
	public enum KINDS
	{
		V = 1,
	}
}
