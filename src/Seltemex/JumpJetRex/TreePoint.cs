namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// Named only by an unused alias in WarpOutGui (Point); it has no members.
	/// </summary>
	public struct TreePoint
	{
	}
}
