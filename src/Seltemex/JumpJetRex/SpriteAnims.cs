namespace Seltemex.JumpJetRex.SpriteAnims
{
	/// <summary>
	/// The player's sprite animations. Only named by an unused alias in WarpOutGui; the clip names
	/// the code plays are in RexAnims.
	/// </summary>
	public static class Player
	{
	}
}
