namespace Seltemex.JumpJetRex.Player
{
	/// <summary>
	/// A Zombie is a greyed-out co-op player that enemies and coins ignore; a Ghost replays a
	/// recorded run without collisions.
	/// </summary>
	public enum PlayerMode
	{
		Normal,
		Zombie,
		Ghost
	}
}
