/// <summary>
/// Button added at run time to a shop banner image (ShopSaleUnit's offer-wall rows); it acts as a
/// plain ButtonAction.
/// </summary>
public class ButtonActionParent : ButtonAction
{
}
