namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// The ending the game-over screen shows: the three story endings, or the end of a Rage Quit run.
	/// </summary>
	public enum GameEndingType
	{
		Bad,
		Sad,
		Rad,
		RageQuit
	}
}
