namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// How the current session is played. Platformer is single-player, the default.
	/// </summary>
	public enum GameType
	{
		Platformer,
		Coop,
		PvP,
		Racing
	}
}
