namespace Seltemex.JumpJetRex.Player
{
	/// <summary>
	/// Ids of the player's states; NULL means no state.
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
		Chillin,
		Stasis,
		WarpIn,
		WarpOut
	}
}
