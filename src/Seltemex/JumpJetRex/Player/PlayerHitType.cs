namespace Seltemex.JumpJetRex.Player
{
	/// <summary>
	/// What killed or hit the player; it picks the death animation and corpse.
	/// </summary>
	public enum PlayerHitType
	{
		Normal,
		Fire,
		Electric,
		Glob
	}
}
