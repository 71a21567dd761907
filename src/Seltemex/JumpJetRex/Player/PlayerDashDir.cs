namespace Seltemex.JumpJetRex.Player
{
	/// <summary>
	/// Directional dashes go the way the player faces; Left always dashes left.
	/// </summary>
	public enum PlayerDashDir
	{
		Directional,
		Left
	}
}
