/// <summary>
/// The stock of one shop, kept per scene in a save slot; timeSinceRestock grows with the time
/// played, and RestockStores drops every stock so each shop fills a new one.
/// </summary>
public class ShopInventoryData
{
	public float timeSinceRestock;
}
