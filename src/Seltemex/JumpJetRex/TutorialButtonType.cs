namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// The move a tutorial button waits for.
	/// </summary>
	public enum TutorialButtonType
	{
		Drop,
		Dash,
		Rocket
	}
}
