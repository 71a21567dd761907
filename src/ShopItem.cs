using Seltemex.JumpJetRex;

/// <summary>
/// An item shown in a shop: the sprite names that display it and the data of ShopItemData.
/// </summary>
public class ShopItem
{
	public string headSprite;
	public string jetsDisplay;
	public string bootsSprite;
	public string bodySprite;
	public string type;
	public SkinHeadType head;
	public string pallette1;
	public string pallette2;
	public bool isDisabled;
	public bool isHat;
}
