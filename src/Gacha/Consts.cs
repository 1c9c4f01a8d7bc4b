/// <summary>
/// Ids the scout list (GachaManager) compares with the master data: the item a draw costs and the
/// beginner draw's scout id.
/// </summary>
public static class Consts
{
	public enum ItemID
	{
		Tokken0 = 1,	// ハート (ItemManager.ITEM_ID.VENUS_BALL): the scout pass makes its single draw free
		Tubasa = 13,	// ポイント (ItemManager.ITEM_ID.RENTAL_POINT, shown in "Pt")
	}

	public enum ScoutType
	{
		BEGINNER = 999,	// 初回スカウト (ConfirmGacha treats scout id 999 as the beginner draw)
	}
}
