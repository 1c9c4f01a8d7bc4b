/// <summary>
/// Object types of a present row (object_type), as PresentManager reads them; the values are
/// ObjectManager's object types. Exchange tickets are items held per character (type 7).
/// </summary>
public class StdObject
{
	public enum OBJECT
	{
		CHARA = ObjectManager.OBJECT_TYPE_CHARA,
		ITEM = ObjectManager.OBJECT_TYPE_ITEM,
		EXCHANGE_TICKET = ObjectManager.OBJECT_TYPE_CHARA_ITEM,
		HEART = ObjectManager.OBJECT_TYPE_VC,
		GOLD = ObjectManager.OBJECT_TYPE_G,
		APPEARANCE = ObjectManager.OBJECT_TYPE_CHARA_APPEARANCE,
	}
}
