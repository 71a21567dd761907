/*
 * Boot and menu tests drive the game through EngineHost: each registers scenes, builds the app,
 * loads a level, then steps frames and injects key presses or clicks before checking the loaded
 * level, AppManager state or captured log text. Scenes are registered before Scenes.BuildApp, and
 * BuildApp runs before the first Application.LoadLevel.
 */
using System;
using System.IO;
using Seltemex.JumpJetRex;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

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
			// One step lets the menu start before the key goes down; releasing after one more step
			// makes the press last a single frame.
			EngineHost.Step();
			EngineHost.Press(KeyCode.Return);
			EngineHost.Step();
			EngineHost.ReleaseAll();
			// Two seconds give the title time to finish its level change.
			EngineHost.Run(2f);
		}

		[Fact]
		public void S1_BootThenLoadALevelDirectly()
		{
			// A save file holding slot 0, written by the game's own save code.
			SaveFileManager.Init(Path.Combine(saveFolder, AppManager.SaveFileName));
			SaveFileManager.SaveData.NewGame(GameModes.SpeedRun, 0, GameDifficulty.Easy);
			new GameSaveApi(SaveFileManager.SaveData.GameSaves[0]).NumCoins = 123;
			// The save is written to disk before BuildApp, so booting has to read slot 0 back,
			// coins included.
			SaveFileManager.Save();
			Scenes.RegisterLevel(LevelNames.Tutorial);
			var log = new StringWriter();
			var console = Console.Out;
			// Console output is captured so the boot log can be searched; finally restores the
			// real writer even if booting throws.
			Console.SetOut(log);
			try {
				Scenes.BuildApp();
				Application.LoadLevel(LevelNames.Tutorial);
				EngineHost.Step(3);
			} finally {
				Console.SetOut(console);
			}
			// The captured text is echoed to the real console.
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
			Scenes.RegisterTitle();
			Scenes.BuildApp();

			PressOkOnTitle();
			Assert.Equal(LevelNames.Story2, Application.loadedLevelName);

			// Marking story 1 done on the current save switches the title's destination to Rex's
			// room.
			AppManager.CurrentSave.HasCompletedStory1 = true;
			PressOkOnTitle();
			Assert.Equal(LevelNames.RexsRoom, Application.loadedLevelName);

			// An OK press and then a touch on the start button start the game once.
			string log = GalaxyScene.Capture(() => {
				Application.LoadLevel(LevelNames.MainMenu);
				EngineHost.Step();
				EngineHost.Press(KeyCode.Return);
				EngineHost.Step();
				EngineHost.ReleaseAll();
				EngineHost.Click(Object.FindObjectOfType<TitleScreenManager>().startButton.gameObject);
				EngineHost.Run(2f);
			});
			// Exactly one load means the OK press and the button touch did not both start the
			// game.
			Assert.Equal(1, GalaxyScene.Count(log, "[AppManager] LoadLevel " + LevelNames.RexsRoom));
		}

		[Fact]
		public void S2_MainMenuStartPressShowsTheButtonsAndEachLoadsItsSceneWithItsGameType()
		{
			Scenes.RegisterMainMenu();
			int loads = 0;
			// Each counter counts every load of that scene.
			EngineHost.RegisterScene(MenuScenes.SaveRoom, () => loads++);
			EngineHost.RegisterScene(LevelNames.PlayerSelect, () => loads++);
			Scenes.BuildApp();
			Application.LoadLevel(LevelNames.MainMenu);
			EngineHost.Step(2);
			var menu = Object.FindObjectOfType<MainMenuManager>();
			Assert.False(menu.coopButton.gameObject.activeSelf);
			EngineHost.Press(KeyCode.Return);
			EngineHost.Step();
			EngineHost.ReleaseAll();
			Assert.True(menu.coopButton.gameObject.activeSelf);

			var choices = new (Func<MainMenuManager, UIButton> button, GameType type, string scene)[] {
				(m => m.coopButton, GameType.Coop, MenuScenes.SaveRoom),
				(m => m.versusButton, GameType.PvP, LevelNames.PlayerSelect),
				(m => m.raceButton, GameType.Racing, LevelNames.PlayerSelect),
				(m => m.singlePlayerButton, GameType.Platformer, MenuScenes.SaveRoom)
			};
			foreach (var choice in choices) {
				// Back on the main menu, the buttons show without a start press.
				Application.LoadLevel(LevelNames.MainMenu);
				EngineHost.Step(2);
				var button = choice.button(Object.FindObjectOfType<MainMenuManager>()).gameObject;
				// The count is reset per button so that the two clicks below must add up to a
				// single load.
				loads = 0;
				NGUIHost.Click(button);
				NGUIHost.Click(button);
				EngineHost.Run(1f);

				Assert.Equal(choice.scene, Application.loadedLevelName);
				Assert.Equal(choice.type, AppManager.gameType);
				Assert.Equal(1, loads);
			}
		}
	}
}
