namespace Seltemex.JumpJetRex.Player
{
	/// <summary>
	/// Ids of the player's states; NULL means no state. Disable is another name for Disabled.
	/// </summary>
	public enum PlayerStateType
	{
		NULL,
		Normal,
		Dash,
		Drop,
		Rocket,
		Flip,
		Dead,
		WalkingDead,
		Disabled,
		Disable = Disabled,
		Chillin,
		Stasis,
		WarpIn,
		WarpOut
	}
}
