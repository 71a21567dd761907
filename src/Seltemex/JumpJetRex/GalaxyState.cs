namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// Where the ship was left on the galaxy map; (0, 0) means at the home base.
	/// </summary>
	public class GalaxyState
	{
		public float xPos;
		public float yPos;
		public string currentLevel;
	}
}
