using Seltemex.JumpJetRex;

/// <summary>
/// Byte event codes sent over the network; both sides must use the same numbers, so don't renumber
/// existing ones.
/// </summary>
public class RemoteEvent {

	/// <summary>
	/// The jump input has been pressed.
	/// Propagates to local player.
	/// </summary>
	public const byte JUMP = 0;
	/// <summary>
	/// The death input has been pressed.
	/// Propagates to local player.
	/// </summary>
	public const byte DIE = 1;

	/// <summary>
	/// The spawn input has been pressed.
	/// Propagates to local player.
	/// </summary>
	public const byte SPAWN = 2;
	/// <summary>
	/// Local player gained a point.
	/// </summary>
	public const byte AWARD_POINT = 3;

	/// <summary>
	/// Stasis-finished event code.
	/// </summary>
	public const byte STASIS_COMPLETED = 4;

	public const byte STASIS_STARTED = 5;


}
