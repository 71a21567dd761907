using Seltemex.JumpJetRex;

/// <summary>
/// One item on sale: the part it is (type: "head", "body", "boots" or "jets"), the head, or the
/// names of its one or two palettes.
/// </summary>
public class ShopItemData
{
	public string type;
	public SkinHeadType head;
	public string pallette1;
	public string pallette2;
}
