using System.Collections.Generic;
using Seltemex.JumpJetRex.Player;

namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// The current save slot as the game reads and changes it (AppManager.CurrentSave). Every
	/// member reads or writes the GameSaveData it wraps; levels are kept by scene name.
	/// </summary>
	public class GameSaveApi
	{
		readonly GameSaveData data;

		public GameSaveApi() : this(new GameSaveData())
		{
		}

		public GameSaveApi(GameSaveData data)
		{
			this.data = data;
			data.VerifyData();
		}

		public GameSaveData Data
		{
			get { return data; }
		}

		// -------------------------------------------------------------------------
		// Slot
		// -------------------------------------------------------------------------

		public GameModes GameMode
		{
			get { return data.gameMode; }
			set { data.gameMode = value; }
		}

		public GameDifficulty Difficulty
		{
			get { return data.difficulty; }
			set { data.difficulty = value; }
		}

		/// <summary>
		/// Speed Run and Rage Quit Rex race the total time: one star a level.
		/// </summary>
		public bool SingleStarMode
		{
			get { return data.gameMode == GameModes.SpeedRun || data.gameMode == GameModes.RageQuitRex; }
		}

		public GameStats GameStats
		{
			get { return data.stats; }
		}

		public GalaxyState GalaxyState
		{
			get { return data.galaxyState; }
		}

		public float TotalTimeInGame
		{
			get { return data.stats.totalTimeInGame; }
		}

		public int NumCoins
		{
			get { return data.numCoins; }
			set { data.numCoins = value; }
		}

		public int NumLives
		{
			get { return data.numLives; }
			set { data.numLives = value; }
		}

		public int JukeboxTrack
		{
			get { return data.currentJukeboxTrack; }
			set { data.currentJukeboxTrack = value; }
		}

		public int NumItemsTotal
		{
			get { return data.numItemsTotal; }
			set { data.numItemsTotal = value; }
		}

		public int NumStarsTotal
		{
			get { return data.numStarsTotal; }
			set { data.numStarsTotal = value; }
		}

		public int GlobalRank
		{
			get { return data.globalRank; }
			set { data.globalRank = value; }
		}

		// -------------------------------------------------------------------------
		// Story, tutorial, endings
		// -------------------------------------------------------------------------

		/// <summary>
		/// The story shown before the first game; stored as hasCompletedStory.
		/// </summary>
		public bool HasCompletedStory1
		{
			get { return data.hasCompletedStory; }
			set { data.hasCompletedStory = value; }
		}

		public bool HasCompletedTutorial
		{
			get { return data.hasCompletedTutorial; }
			set { data.hasCompletedTutorial = value; }
		}

		/// <summary>
		/// True once any of the endings was reached.
		/// </summary>
		public bool HasCompletedGame
		{
			get { return data.hasCompletedBadEnding || data.hasCompletedSadEnding || data.hasCompletedRadEnding; }
		}

		// -------------------------------------------------------------------------
		// Levels and stars
		// -------------------------------------------------------------------------

		public List<LevelProgress> levelProgressList
		{
			get { return data.levelProgressList; }
			set { data.levelProgressList = value; }
		}

		LevelProgress FindLevelProgress(LevelData level)
		{
			string scene = level.SceneName;
			foreach (var progress in data.levelProgressList) {
				if (progress.scene == scene) return progress;
			}
			return null;
		}

		/// <summary>
		/// The level's record; one is added for a level that has none yet.
		/// </summary>
		public LevelProgress GetLevelProgress(LevelData level)
		{
			var progress = FindLevelProgress(level);
			if (progress == null) {
				progress = new LevelProgress(level.SceneName);
				data.levelProgressList.Add(progress);
			}
			return progress;
		}

		public void SetLevelPlayed(LevelData level)
		{
			GetLevelProgress(level).played = true;
		}

		public bool GetLevelPlayed(LevelData level)
		{
			var progress = FindLevelProgress(level);
			return progress != null && progress.played;
		}

		/// <summary>
		/// NaN while the level has no best time.
		/// </summary>
		public float GetBestLevelTime(LevelData level)
		{
			var progress = FindLevelProgress(level);
			return progress != null && progress.bestTime > 0 ? progress.bestTime : float.NaN;
		}

		/// <summary>
		/// Stores a finish time in seconds; with keepBest only when it beats the best time.
		/// </summary>
		public void SetLevelTime(float time, LevelData level, bool keepBest)
		{
			var progress = GetLevelProgress(level);
			if (!keepBest || progress.bestTime <= 0 || time < progress.bestTime) {
				progress.bestTime = time;
			}
		}

		public void SetLevelRank(int rank, LevelData level)
		{
			GetLevelProgress(level).GlobalRank = rank;
		}

		public bool IsStarCollected(LevelData level, StarType type)
		{
			var progress = FindLevelProgress(level);
			return progress != null && progress.IsStarCollected(type);
		}

		public int NumStarsCollected(LevelData level)
		{
			var progress = FindLevelProgress(level);
			return progress != null ? progress.stars.Count : 0;
		}

		public int NumStarsCollected()
		{
			int count = 0;
			foreach (var progress in data.levelProgressList) count += progress.stars.Count;
			return count;
		}

		/// <summary>
		/// The normal star, and in three-star games the time-trial and no-deaths stars too.
		/// </summary>
		public bool IsAllStarsCollected(LevelData level)
		{
			if (!IsStarCollected(level, StarType.normal)) return false;
			if (SingleStarMode) return true;
			return IsStarCollected(level, StarType.timeTrial) && IsStarCollected(level, StarType.noDeaths);
		}

		/// <summary>
		/// All stars, all treasures and all coins of the level.
		/// </summary>
		public bool IsLevelMastered(LevelData level)
		{
			return IsAllStarsCollected(level) && IsAllTreasuresFound(level) && IsAllCoinsCollected(level);
		}

		// -------------------------------------------------------------------------
		// Coins, treasures, P-switches
		// -------------------------------------------------------------------------

		public void CollectAllCoins(LevelData level)
		{
			if (!data.allCoinsFound.Contains(level.SceneName)) data.allCoinsFound.Add(level.SceneName);
		}

		public bool IsAllCoinsCollected(LevelData level)
		{
			return data.allCoinsFound.Contains(level.SceneName);
		}

		public List<CollectibleType> collectedItems
		{
			get { return data.collectedItems; }
			set { data.collectedItems = value; }
		}

		public Dictionary<string, List<CollectibleType>> treasureCountByScene
		{
			get { return data.treasureCountByScene; }
			set { data.treasureCountByScene = value; }
		}

		/// <summary>
		/// Marks the item found, and counts it for the scene it was found in.
		/// </summary>
		public void CollectItem(CollectibleType item, string scene)
		{
			if (!data.collectedItems.Contains(item)) data.collectedItems.Add(item);

			List<CollectibleType> found;
			if (!data.treasureCountByScene.TryGetValue(scene, out found)) {
				found = new List<CollectibleType>();
				data.treasureCountByScene[scene] = found;
			}
			if (!found.Contains(item)) found.Add(item);
		}

		public bool IsItemCollected(CollectibleType item)
		{
			return data.collectedItems.Contains(item);
		}

		public int NumTreasuresCollected(string scene)
		{
			List<CollectibleType> found;
			return data.treasureCountByScene.TryGetValue(scene, out found) ? found.Count : 0;
		}

		public bool IsAllTreasuresFound(LevelData level)
		{
			return NumTreasuresCollected(level.SceneName) >= level.numTreasures;
		}

		public List<string> activatedPSwitches
		{
			get { return data.activatedPSwitchesByScene; }
			set { data.activatedPSwitchesByScene = value; }
		}

		/// <summary>
		/// A level has one P-switch; it is stored by the level's scene name.
		/// </summary>
		public void ActivatePSwitch(LevelData level)
		{
			if (!IsPSwitchActivated(level)) data.activatedPSwitchesByScene.Add(level.SceneName);
		}

		public bool IsPSwitchActivated(LevelData level)
		{
			return IsPSwitchActivated(level.SceneName);
		}

		/// <summary>
		/// scene is a scene name, with or without ".unity".
		/// </summary>
		public bool IsPSwitchActivated(string scene)
		{
			return data.activatedPSwitchesByScene.Contains(new LevelData(scene).SceneName);
		}

		// -------------------------------------------------------------------------
		// Skins and shops
		// -------------------------------------------------------------------------

		public SavedSkins Skins
		{
			get { return data.skins; }
		}

		public ShopInventory Purchases
		{
			get { return data.shopPurchases; }
		}

		public ShopInventory purchases
		{
			get { return data.shopPurchases; }
			set { data.shopPurchases = value; }
		}

		public Dictionary<string, ShopInventoryData> shopStocks
		{
			get { return data.shopStockByScene; }
			set { data.shopStockByScene = value; }
		}

		/// <summary>
		/// Adds the skin's parts to the owned ones. Unless forFree, each part not owned yet is
		/// paid for with coins and counted in the stats.
		/// </summary>
		public void PurchaseSkin(PlayerSkin skin, bool forFree = false)
		{
			var owned = data.shopPurchases;
			if (!forFree) {
				var stats = data.stats;
				int cost = 0;
				if (!owned.heads.Contains(skin.head)) {
					cost += new SkinHeadData(skin.head).baseCost;
					stats.numHeadsPurchased++;
				}
				if (skin.body != null && !owned.bodies.Contains(skin.body)) {
					cost += skin.body.top.baseCost + skin.body.bottom.baseCost;
					stats.numBodiesPurchased++;
				}
				if (skin.boots != null && !owned.boots.Contains(skin.boots)) {
					cost += skin.boots.baseCost;
					stats.numBootsPurchased++;
				}
				if (skin.jets != null && !owned.jets.Contains(skin.jets)) {
					cost += skin.jets.baseCost;
					stats.numJetsPurchased++;
				}
				data.numCoins -= cost;
				stats.numCoinsSpent += cost;
			}
			owned.AddSkin(skin);
		}

		/// <summary>
		/// Adds the time played to every shop's stock.
		/// </summary>
		public void ShopTimeElapsed(float time)
		{
			foreach (var stock in data.shopStockByScene.Values) stock.timeSinceRestock += time;
		}

		/// <summary>
		/// Drops every shop's stock, so each shop fills a new one.
		/// </summary>
		public void RestockStores()
		{
			data.shopStockByScene.Clear();
		}
	}
}
