using System.Collections.Generic;

namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// One level's record in a save slot, kept by the level's scene name. A bestTime of 0 means
	/// the level was never finished; a GlobalRank of 0 means no rank is known.
	/// </summary>
	public class LevelProgress
	{
		public string scene;
		public bool played;
		public float bestTime;
		public int GlobalRank;
		public List<StarType> stars = new List<StarType>();

		public LevelProgress()
		{
		}

		public LevelProgress(string scene)
		{
			this.scene = scene;
		}

		public void CollectStar(StarType type)
		{
			if (!stars.Contains(type)) stars.Add(type);
		}

		public bool IsStarCollected(StarType type)
		{
			return stars.Contains(type);
		}
	}
}
