namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// The heads a player's skin can wear.
	/// </summary>
	public enum SkinHeadType
	{
		Rex
	}
}
