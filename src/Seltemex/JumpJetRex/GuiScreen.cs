namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// The kind of the GUI screen that is showing; None when it is none of the known ones.
	/// </summary>
	public enum GuiScreen
	{
		None,
		Game,
		Galaxy,
		MissionStart,
		WarpOutGui
	}
}
