namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// The buttons a message dialog shows. None shows no buttons.
	/// </summary>
	public enum MessageDialogType
	{
		None,
		Ok,
		Cancel,
		OkCancel
	}
}
