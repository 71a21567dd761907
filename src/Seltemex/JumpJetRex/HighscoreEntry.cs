namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// One row of a leaderboard as Highscores gives it. score is in the unit that was posted (seconds for
	/// times); steamUgcHandle is 0 when no ghost run is attached.
	/// </summary>
	public class HighscoreEntry
	{
		public string displayName;
		public int rank;
		public float score;
		public ulong steamId;
		public ulong steamUgcHandle;
	}
}
