/// <summary>
/// Items that raise a limit; the value is the item id.
/// </summary>
public enum ITEM_BONUS_TYPE
{
	HOME_UP = ItemManager.ITEM_ID.HOUSE,	// 家(住める家の数)
}
