using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// Everything one save slot keeps. Read and changed through GameSaveApi; stored under the
	/// member names its converter writes.
	/// </summary>
	public class GameSaveData : IDeserializationCallback
	{
		public int numCoins;
		public GameStats stats;
		public SavedSkins skins;
		public GameModes gameMode;
		public GameDifficulty difficulty;
		public List<LevelProgress> levelProgressList;
		public List<CollectibleType> collectedItems;
		public List<string> activatedPSwitchesByScene;
		public Dictionary<string, ShopInventoryData> shopStockByScene;
		public Dictionary<string, List<CollectibleType>> treasureCountByScene;
		public List<string> allCoinsFound;
		public ShopInventory shopPurchases;
		public GalaxyState galaxyState;
		/// <summary>
		/// Rage Quit Rex lives left beyond the current one: 2 shows three lives.
		/// </summary>
		public int numLives = 2;
		public int currentJukeboxTrack;
		public bool hasCompletedStory;
		public bool hasCompletedStory2;
		public bool hasCompletedTutorial;
		public bool hasUnlockedTutorialDoor;
		public bool hasCompletedBadEnding;
		public bool hasCompletedSadEnding;
		public bool hasCompletedRadEnding;
		public int numStarsTotal;
		public int numItemsTotal;
		public int globalRank;

		public GameSaveData()
		{
			VerifyData();
		}

		/// <summary>
		/// Gives every member that is missing (a new slot, or a file written without it) an empty value.
		/// </summary>
		public void VerifyData()
		{
			if (stats == null) stats = new GameStats();
			if (skins == null) skins = new SavedSkins();
			if (levelProgressList == null) levelProgressList = new List<LevelProgress>();
			if (collectedItems == null) collectedItems = new List<CollectibleType>();
			if (activatedPSwitchesByScene == null) activatedPSwitchesByScene = new List<string>();
			if (shopStockByScene == null) shopStockByScene = new Dictionary<string, ShopInventoryData>();
			if (treasureCountByScene == null) treasureCountByScene = new Dictionary<string, List<CollectibleType>>();
			if (allCoinsFound == null) allCoinsFound = new List<string>();
			if (shopPurchases == null) shopPurchases = new ShopInventory();
			if (galaxyState == null) galaxyState = new GalaxyState();
		}

		public void OnDeserialization(object sender)
		{
			VerifyData();
		}
	}
}
