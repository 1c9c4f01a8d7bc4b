/// <summary>
/// Empty subclass of Paging.PageElement that adds no members.
/// </summary>
public class ownerRoomPageElement : Paging.PageElement
{
}
