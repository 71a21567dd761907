/*
 * Checks that the save file round-trips: each test gets its SaveData from Restart, which runs
 * SaveFileManager.Init then Load on the file at SavePath, changes that object, writes it with
 * AppManager.Save or AppManager.ClearSaves, then calls Restart again and compares what comes back.
 * Restart asserts that Load hands back the same object SaveFileManager.SaveData holds, so edits to
 * the returned value are what gets written. The tests share one file path.
 */
using System.IO;
using Seltemex.JumpJetRex;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// S4: the save file written and read back through SaveFileManager, as the program does.
	/// </summary>
	public class SaveTests : GameTest
	{
		// Where AppManager.Awake keeps it.
		string SavePath
		{
			get { return Application.persistentDataPath + "/" + AppManager.SaveFileName; }
		}

		/// <summary>
		/// Starts the program's way: a fresh SaveData, then the file (if any) loaded into it.
		/// </summary>
		SaveData Restart()
		{
			SaveFileManager.Init(SavePath);
			// The Same check below relies on Load calling back before it returns; otherwise loaded
			// would still be null.
			SaveData loaded = null;
			SaveFileManager.Load(data => loaded = data);
			Assert.Same(SaveFileManager.SaveData, loaded);
			return loaded;
		}

		[Fact]
		public void S4_SaveAndLoadKeepsSettingsKeysAndSlot()
		{
			SaveData data = Restart();
			data.AppSettings.musicVolume = 0.8f;
			data.AppSettings.disableAutoGhost = true;
			data.AppSettings.keyMap.Set(KeyMaps.Type.Jump, KeyCode.K, 0, true);
			data.NewGame(GameModes.SpeedRun, 1, GameDifficulty.Easy);

			var save = new GameSaveApi(data.GameSaves[1]);
			var level = new LevelData("Level-1.unity");
			save.NumCoins = 123;
			save.SetLevelPlayed(level);
			save.SetLevelTime(42.5f, level, true);
			save.GetLevelProgress(level).CollectStar(StarType.normal);
			save.ActivatePSwitch(level);
			save.GalaxyState.xPos = 3.5f;
			save.GalaxyState.yPos = -2f;
			AppManager.Save();

			data = Restart();
			Assert.Equal(0.8f, data.AppSettings.musicVolume);
			Assert.True(data.AppSettings.disableAutoGhost);
			Assert.Equal(KeyCode.K, data.AppSettings.keyMap.Get(KeyMaps.Type.Jump, 0));
			// Player index 1 must still hold the default Jump key from a fresh KeyMaps, so Set
			// changed only index 0.
			Assert.Equal(new KeyMaps().Get(KeyMaps.Type.Jump, 1), data.AppSettings.keyMap.Get(KeyMaps.Type.Jump, 1));
			// NewGame into slot 1 makes it the current slot, and slot 0, never used, reads back
			// null.
			Assert.Equal(1, data.currentSaveIndex);
			Assert.Null(data.GameSaves[0]);

			save = new GameSaveApi(data.GameSaves[1]);
			Assert.Equal(GameModes.SpeedRun, save.GameMode);
			Assert.Equal(GameDifficulty.Easy, save.Difficulty);
			Assert.Equal(123, save.NumCoins);
			Assert.True(save.GetLevelPlayed(level));
			Assert.Equal(42.5f, save.GetBestLevelTime(level));
			Assert.True(save.IsStarCollected(level, StarType.normal));
			// Only the normal star was collected, so the time-trial star must read back false.
			Assert.False(save.IsStarCollected(level, StarType.timeTrial));
			Assert.True(save.IsPSwitchActivated(level.SceneName));
			Assert.Equal(3.5f, save.GalaxyState.xPos);
			Assert.Equal(-2f, save.GalaxyState.yPos);
		}

		[Fact]
		public void S4_NoUsableFileGivesFreshSaveData()
		{
			SaveData data = Restart();
			Assert.False(File.Exists(SavePath));
			Assert.Equal(SaveData.NumSaveSlots, data.GameSaves.Length);
			Assert.All(data.GameSaves, Assert.Null);
			Assert.NotNull(data.AppSettings.keyMap);

			// A file that cannot be read as a save still gives empty slots and non-null settings
			// instead of failing.
			File.WriteAllText(SavePath, "not a save");
			data = Restart();
			Assert.All(data.GameSaves, Assert.Null);
			Assert.NotNull(data.AppSettings);
		}

		[Fact]
		public void S4_ClearEmptiesTheSlotsAndWritesThem()
		{
			SaveData data = Restart();
			data.AppSettings.fxVolume = 0.6f;
			data.NewGame(GameModes.Adventure, 0, GameDifficulty.Hard);
			data.NewGame(GameModes.RageQuitRex, 2, GameDifficulty.Easy);
			AppManager.Save();

			AppManager.ClearSaves();

			data = Restart();
			Assert.Equal(SaveData.NumSaveSlots, data.GameSaves.Length);
			Assert.All(data.GameSaves, Assert.Null);
			// ClearSaves empties every slot on disk, but the fxVolume of 0.6 written before it is
			// kept.
			Assert.Equal(0.6f, data.AppSettings.fxVolume);
		}
	}
}
