namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// The kind of game a save slot plays; the mode chooser offers the first three.
	/// </summary>
	public enum GameModes
	{
		Adventure,
		RageQuitRex,
		SpeedRun,
		ArcadeRex
	}
}
