using System.Collections.Generic;

namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// The level's coins that are still to collect. Coins register in Start and unregister when
	/// collected; each level calls Init first.
	/// </summary>
	public static class CoinManager
	{
		public static List<CoinScript> activeCoins = new List<CoinScript>();

		static bool anyRegistered;

		/// <summary>
		/// True once the level had coins and none is left.
		/// </summary>
		public static bool AllCoinsCollected
		{
			get { return anyRegistered && activeCoins.Count == 0; }
		}

		public static void Init()
		{
			activeCoins.Clear();
			anyRegistered = false;
		}

		public static void RegisterCoin(CoinScript coin)
		{
			if(!activeCoins.Contains(coin)) activeCoins.Add(coin);
			anyRegistered = true;
		}

		public static void UnregisterCoin(CoinScript coin)
		{
			activeCoins.Remove(coin);
		}
	}
}
