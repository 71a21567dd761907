using Seltemex.JumpJetRex.Player;

namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// The skin each of the four players wears in a save slot; null until the defaults are given.
	/// </summary>
	public class SavedSkins
	{
		public PlayerSkin player1;
		public PlayerSkin player2;
		public PlayerSkin player3;
		public PlayerSkin player4;
	}
}
