namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// Chosen per save slot when the game is created; Easy gives the player two hits.
	/// </summary>
	public enum GameDifficulty
	{
		Easy,
		Hard
	}
}
