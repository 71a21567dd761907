using System;
using System.IO;
using Seltemex.JumpJetRex;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BootTests : GameTest
	{
		/// <summary>
		/// Loads the main menu and presses OK on the title.
		/// </summary>
		static void PressOkOnTitle()
		{
			Application.LoadLevel(LevelNames.MainMenu);
			EngineHost.Step();
			EngineHost.Press(KeyCode.Return);
			EngineHost.Step();
			EngineHost.ReleaseAll();
			EngineHost.Run(2f);
		}

		[Fact]
		public void S1_BootThenLoadALevelDirectly()
		{
			// A save file holding slot 0, written by the game's own save code.
			SaveFileManager.Init(Path.Combine(saveFolder, AppManager.SaveFileName));
			SaveFileManager.SaveData.NewGame(GameModes.SpeedRun, 0, GameDifficulty.Easy);
			new GameSaveApi(SaveFileManager.SaveData.GameSaves[0]).NumCoins = 123;
			SaveFileManager.Save();
			Scenes.RegisterLevel(LevelNames.Tutorial);
			var log = new StringWriter();
			var console = Console.Out;
			Console.SetOut(log);
			try {
				Scenes.BuildApp();
				Application.LoadLevel(LevelNames.Tutorial);
				EngineHost.Step(3);
			} finally {
				Console.SetOut(console);
			}
			console.Write(log);

			Assert.DoesNotContain("AppManager is missing", log.ToString());
			Assert.Equal(GameModes.SpeedRun, AppManager.CurrentSave.GameMode);
			Assert.Equal(123, AppManager.CurrentSave.NumCoins);
			Assert.NotNull(AppManager.Players.Player1);
			Assert.Same(GameManager.instance.player1, AppManager.Players.Player1.Instance);
		}

		[Fact]
		public void S2_TitleStartsStoryForANewSaveElseRexsRoom()
		{
			Scenes.RegisterMainMenu();
			Scenes.BuildApp();

			PressOkOnTitle();
			Assert.Equal(LevelNames.Story2, Application.loadedLevelName);

			AppManager.CurrentSave.HasCompletedStory1 = true;
			PressOkOnTitle();
			Assert.Equal(LevelNames.RexsRoom, Application.loadedLevelName);
		}
	}
}
