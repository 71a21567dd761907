namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// Counters of one save slot. totalTimeInGame stops once the game is completed; totalTime does not.
	/// </summary>
	public class GameStats
	{
		public float totalTime;
		public float totalTimeInGame;
		public int numCoinsSpent;
		public int numHeadsPurchased;
		public int numBodiesPurchased;
		public int numJetsPurchased;
		public int numBootsPurchased;
		public int numGamesPlayed;
		public int bestTargetMachineScore;
	}
}
