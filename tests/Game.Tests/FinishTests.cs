/*
 * Plays missions through the test host up to their end and checks what the game does there: the
 * level-finish screen's delta and personal-best display, the saved best time and ghost, the posted
 * score, the bonus room's side trip and the speed-run ending. Each test builds its level parts
 * through FinishScenes, which sets component fields by hand while the objects are inactive, then
 * advances the engine with EngineHost.Run or Step and taps keys through MissionHost. All the tests
 * read and change the static state of GameManager, AppManager and Highscores.
 */
using System.IO;
using Seltemex.JumpJetRex;
using Seltemex.Libs;
using Steamworks;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The end of a mission and of a run: finish, bonus room, ghosts, the level-finish screen and
	/// the end-of-run screens.
	/// </summary>
	public class FinishTests : GameTest
	{
		/// <summary>
		/// Returns the player's entry on the board only if GetOwnScore calls the callback before it
		/// returns; a deferred callback leaves the result null.
		/// </summary>
		static HighscoreEntry OwnScore(string board)
		{
			HighscoreEntry own = null;
			Highscores.GetOwnScore(board, e => own = e);
			return own;
		}

		[Fact]
		public void S14_LevelFinishScreenShowsDeltaOrPersonalBestAndExitsOnce()
		{
			int galaxyLoads = 0;
			// Counts galaxy-map loads, so the test can tell whether the finish screen left and how
			// many times.
			EngineHost.RegisterScene(LevelNames.GalaxyMap, () => galaxyLoads++);
			ColliderDispatcher exit = null;
			// The exit platform is added while the mission scene builds, 3 units to the right of
			// Rex's start at the origin.
			MissionHost.Start(LevelNames.FlowRider, Vector3.zero, addObjects: () => exit = FinishScenes.AddExitPlatform(new Vector3(3, 0, 0)));
			FinishScenes.AddWarpOutGui(AppManager.Gui);
			GalaxyScene.AddHighscores(AppManager.Gui);
			var level = GameManager.instance.LevelData;
			// A stored best of 40 s makes the later 42.5 s finish show a delta instead of the
			// personal-best label.
			AppManager.CurrentSave.SetLevelTime(40f, level, true);
			EngineHost.Run(3f);

			FinishScenes.RunToExit(exit, 42.5f);
			EngineHost.Run(2f);
			var screen = (WarpOutGui)AppManager.Gui.ActiveGui;
			Assert.True(screen.deltaText.gameObject.activeSelf);
			// The delta is expected as best minus finish: 40 - 42.5 = -2.5 s, shown as -00:02.50.
			Assert.Equal("-00:02.50", screen.deltaText.text);
			Assert.False(screen.personalBestLabel.gameObject.activeSelf);

			// OK in the frame that opens the highscore list over this screen leaves nothing.
			MissionHost.Tap(KeyCode.Space, KeyCode.Return);
			// Space opened the highscore list in the same frame as Return.
			Assert.IsType<NGUI_HighscoreScript>(AppManager.Gui.ActiveGui);
			MissionHost.Tap(KeyCode.Escape);
			EngineHost.Run(3f);
			// No map load after Escape shows that the Return pressed with Space did nothing on the
			// finish screen underneath.
			Assert.Equal(0, galaxyLoads);
			Assert.Same(screen, AppManager.Gui.ActiveGui);

			// Retry restarts the mission; a 38 s run then beats the 40 s best, so the same screen
			// object shows the personal-best label and hides the delta.
			EngineHost.Click(screen.retryButton.gameObject);
			EngineHost.Run(4f);
			FinishScenes.RunToExit(exit, 38f);
			EngineHost.Run(2f);
			Assert.Same(screen, AppManager.Gui.ActiveGui);
			Assert.True(screen.personalBestLabel.gameObject.activeSelf);
			Assert.False(screen.deltaText.gameObject.activeSelf);

			// Back from the pause screen, the buttons still work.
			MissionHost.Tap(KeyCode.Escape);
			NGUIHost.Click(AppManager.Gui.Find<NGUI_MissionPause>().backButton.gameObject);
			Assert.Same(screen, AppManager.Gui.ActiveGui);
			// Two Return taps lead to exactly one map load, which marks Flow Rider as just
			// completed and keeps 38 s as the best.
			MissionHost.Tap(KeyCode.Return);
			MissionHost.Tap(KeyCode.Return);
			EngineHost.Run(3f);
			Assert.Equal(1, galaxyLoads);
			Assert.Equal(LevelNames.FlowRider, GalaxyPlanetScript.planetJustCompleted);
			Assert.Equal(38f, AppManager.CurrentSave.GetBestLevelTime(level));
		}

		[Fact]
		public void G14_ExitPlatformFinishesSavesBestGhostAndPostsTime()
		{
			ColliderDispatcher exit = null;
			var rex = MissionHost.Start(LevelNames.FlowRider, Vector3.zero, addObjects: () => exit = FinishScenes.AddExitPlatform(new Vector3(3, 0, 0)));
			FinishScenes.AddWarpOutGui(AppManager.Gui);
			var level = GameManager.instance.LevelData;
			// A stored best of 35 s, against a run of about 30 s, makes this finish a new best.
			AppManager.CurrentSave.SetLevelTime(35f, level, true);
			EngineHost.Run(3f);

			MissionHost.Tap(KeyCode.Z);
			EngineHost.Run(30f);
			EngineHost.TriggerEnter(exit.GetComponent<Collider2D>(), rex.bodyColliders.GetComponent<Collider2D>());
			// The clock is read at the moment of the trigger; the later equality shows it stays
			// stopped during the 2 s that follow.
			float time = GameManager.ClockTime;
			EngineHost.Run(2f);

			Assert.InRange(time, 29f, 31f);
			Assert.Equal(time, GameManager.ClockTime);
			Assert.Same(rex, GameManager.instance.winningPlayer);
			Assert.Equal(time, AppManager.CurrentSave.GetBestLevelTime(level));
			// The posted score must match the finish time to 3 decimal places.
			Assert.Equal(time, OwnScore(level.name).score, 3);
			var ghost = GhostRecorder.LoadFromDisk(LevelNames.FlowRider, GameDifficulty.Hard);
			Assert.Equal(time, ghost.finishTime);
			// For a run of about 30 s, 550 to 900 samples means roughly 18 to 30 samples per
			// second.
			Assert.InRange(ghost.states.Count, 550, 900);
			var screen = Assert.IsType<WarpOutGui>(AppManager.Gui.ActiveGui);
			Assert.True(screen.personalBestLabel.gameObject.activeSelf);
		}

		[Fact]
		public void G15_BonusRoomKeepsTheClockAndTakesTheHits()
		{
			BonusWarpScript warp = null;
			var rex = MissionHost.Start(LevelNames.FlowRider, Vector3.zero, addObjects: () => warp = FinishScenes.AddBonusWarp(new Vector3(3, 0, 0)));
			EngineHost.Run(3f);
			MissionHost.Tap(KeyCode.Z);
			EngineHost.Run(12f);
			Vector3 entry = rex.Pos;
			var body = rex.bodyColliders.GetComponent<Collider2D>();
			// The warp's trigger sits on a child object, so GetComponentInChildren finds it.
			EngineHost.TriggerEnter(warp.GetComponentInChildren<Collider2D>(), body);
			float time = GameManager.ClockTime;
			EngineHost.Run(5f);
			MissionHost.Tap(KeyCode.Z);

			var room = Object.FindObjectOfType<BonusRoomManager>();
			// The room is placed at x = -100 and Rex is moved into it, while the clock keeps the
			// value it had at the warp.
			Assert.Equal(new Vector3(-100, 0, 0), room.transform.position);
			Assert.Same(room, GameManager.instance.activeBonusRoom);
			Assert.Equal(-100f, rex.Pos.x, 0);
			Assert.Equal(time, GameManager.ClockTime);

			// The spikes are the room's only collider tagged KillPlayer, as AddBonusWarp sets it
			// up.
			var spikes = System.Array.Find(room.GetComponentsInChildren<Collider2D>(), c => c.CompareTag(GameTags.KillPlayer));
			EngineHost.TriggerEnter(spikes, body);
			Assert.True(rex.model.IsAlive);
			EngineHost.Run(5f);
			Assert.Null(GameManager.instance.activeBonusRoom);
			// After 5 s the room is closed and Rex is back at the warp's x, compared to one
			// decimal place; the clock still has not moved.
			Assert.Equal(entry.x, rex.Pos.x, 1);
			Assert.Equal(time, GameManager.ClockTime);
			// Only the next Z tap starts the clock again, and the spike hit counts as no death.
			MissionHost.Tap(KeyCode.Z);
			EngineHost.Run(1f);
			Assert.True(GameManager.ClockTime > time);
			Assert.Equal(0, GameManager.instance.allDeathCount);
		}

		[Fact]
		public void G16_RecordedEasyRunReplaysAsOneGhostAfterRestarts()
		{
			ColliderDispatcher exit = null;
			var rex = MissionHost.Start(LevelNames.FlowRider, Vector3.zero, difficulty: GameDifficulty.Easy,
				addObjects: () => exit = FinishScenes.AddExitPlatform(new Vector3(3, 0, 0)));
			FinishScenes.AddWarpOutGui(AppManager.Gui);
			EngineHost.Run(3f);
			// Holding Z and D together for 5 s records samples that have both jump down and a
			// positive horizontal axis.
			EngineHost.Press(KeyCode.Z, KeyCode.D);
			EngineHost.Run(5f);
			EngineHost.ReleaseAll();
			Vector3 end = rex.Pos;
			EngineHost.TriggerEnter(exit.GetComponent<Collider2D>(), rex.bodyColliders.GetComponent<Collider2D>());
			EngineHost.Run(1f);
			// On Easy the ghost file takes the "-Ez.ghost" suffix in the Ghosts folder of the save
			// folder.
			Assert.True(File.Exists(Path.Combine(saveFolder, "Ghosts", LevelNames.FlowRider + "-Ez.ghost")));

			EngineHost.Click(((WarpOutGui)AppManager.Gui.ActiveGui).retryButton.gameObject);
			EngineHost.Run(4f);
			MissionHost.Tap(KeyCode.R);
			EngineHost.Run(3f);
			// The Retry button and the R key make two retries.
			Assert.Equal(2, Stats.mission.numRetries);
			// After both restarts exactly one ghost runs, and its colliders are all disabled, so
			// it cannot touch the level.
			var ghost = Assert.Single(GameManager.GhostRunners);
			Assert.Single(Object.FindObjectsOfType<GhostRider>());
			Assert.Contains(ghost.runData.states, s => s.inputState.hAxis > 0 && s.inputState.jumpIsDown);
			Assert.All(ghost.player.GetComponentsInChildren<Collider2D>(), c => Assert.False(c.enabled));

			MissionHost.Tap(KeyCode.Z);
			EngineHost.Run(4.5f);
			// The ghost replays the recorded move right, so after 4.5 s it is nearer the recorded
			// end point than Rex, who has only left stasis.
			Assert.True(Vector3.Distance(end, ghost.player.Pos) < Vector3.Distance(end, GameManager.instance.player1.Pos));
			EngineHost.Run(1.5f);
			// By about 6 s the replay is over and the ghost rider has been removed.
			Assert.Empty(Object.FindObjectsOfType<GhostRider>());
		}

		[Fact]
		public void S15_SpeedRunEndSavesFlagPostsTimeAndReturnsToMenu()
		{
			Scenes.RegisterMainMenu();
			var app = Scenes.BuildApp();
			var screens = FinishScenes.AddEndScreens(AppManager.Gui);
			AppManager.SaveData.NewGame(GameModes.SpeedRun, 0, GameDifficulty.Hard);
			// 3600 s of play time is the run's total, posted to the speed-run board.
			AppManager.CurrentSave.GameStats.totalTimeInGame = 3600f;
			// An earlier, slower run of this user on the board.
			SteamHost.AddEntry(Highscores.SpeedRunLeaderboard, SteamManager.SteamId, "Player", 3700000);

			// As the asteroid's explosion ends the game.
			AppManager.Gui.ShowNGUI<NGUI_GameOver>(false).ShowEnding(GameEndingType.Rad);
			EngineHost.Run(3f);
			EngineHost.Click(screens.gameOver.continueButton.gameObject);
			EngineHost.Run(3f);

			Assert.True(screens.speedRun.IsActiveGui);
			// The continue label's alpha of 1, to one decimal place, shows that it has faded in.
			Assert.Equal(1f, screens.speedRun.continueButton.GetComponentInChildren<TextMeshPro>().color.a, 1);
			// The 3600 s run replaces the slower 3700 s entry; 3600 s is shown as 01:00:00.00.
			Assert.Equal(3600f, OwnScore(Highscores.SpeedRunLeaderboard).score);
			Assert.Equal("01:00:00.00", screens.speedRun.timeText.text);
			// Reloading the save file from disk shows that the completion flags were written out,
			// not just set in memory.
			SaveFileManager.Init(AppManager.SaveDir + AppManager.SaveFileName);
			SaveFileManager.Load();
			Assert.True(AppManager.SaveData.GlobalProgress.hasCompletedSpeedRun);
			Assert.True(AppManager.CurrentSave.HasCompletedGame);

			EngineHost.Click(screens.speedRun.continueButton.gameObject);
			EngineHost.Run(3f);
			Assert.Equal(LevelNames.MainMenu, Application.loadedLevelName);
		}
	}

	/// <summary>
	/// The screens and level parts these jobs need, as the prefabs would hold them.
	/// </summary>
	static class FinishScenes
	{
		/// <summary>
		/// Holds the two end-of-run screens so the test can click their buttons.
		/// </summary>
		public class EndScreens
		{
			public NGUI_GameOver gameOver;
			public SpeedRunGameOverGui speedRun;
		}

		/// <summary>
		/// A touch button with a child text label, as the screen prefabs have it.
		/// </summary>
		static SimpleTouchControl Button(GameObject screen, string name)
		{
			var button = Scenes.Child(screen, name).AddComponent<SimpleTouchControl>();
			Scenes.Child(button.gameObject, "Label").AddComponent<TextMeshPro>();
			return button;
		}

		static TextMeshPro Text(GameObject screen, string name)
		{
			return Scenes.Child(screen, name).AddComponent<TextMeshPro>();
		}

		/// <summary>
		/// The level-finish screen prefab (GuiManager.prefabs.WarpOutGui): buttons, time and delta
		/// texts, the personal best label and the underlay.
		/// </summary>
		public static Transform AddWarpOutGui(GuiManager gui)
		{
			// The screen is built as a prefab and assigned to gui.prefabs, so the GUI makes its
			// own instance whenever a mission ends.
			var prefab = EngineHost.Prefab("WarpOutGui");
			var screen = prefab.AddComponent<WarpOutGui>();
			screen.scoresButton = Button(prefab, "Scores");
			screen.galaxyButton = Button(prefab, "Galaxy");
			screen.retryButton = Button(prefab, "Retry");
			screen.ghostButton = Button(prefab, "Ghost");
			screen.timeText = Text(prefab, "Time");
			screen.deltaText = Text(prefab, "Delta");
			screen.personalBestLabel = Scenes.Child(prefab, "PersonalBest").transform;
			screen.underlay = Scenes.Child(prefab, "Underlay").AddComponent<tk2dSprite>();
			gui.prefabs.WarpOutGui = prefab.transform;
			return prefab.transform;
		}

		/// <summary>
		/// The exit platform at pos, with its warp trigger.
		/// </summary>
		public static ColliderDispatcher AddExitPlatform(Vector3 pos)
		{
			// Built inactive so the exit script's warpCollider is set before Unity runs the
			// script's Awake and OnEnable on activation.
			var platform = new GameObject("ExitPlatform");
			platform.SetActive(false);
			platform.transform.position = pos;
			var trigger = Scenes.Child(platform, "Warp");
			trigger.AddComponent<BoxCollider2D>().isTrigger = true;
			var exit = platform.AddComponent<ExitPlatformScript>();
			exit.warpCollider = trigger.AddComponent<ColliderDispatcher>();
			platform.SetActive(true);
			return exit.warpCollider;
		}

		/// <summary>
		/// Rex leaves stasis, the clock runs to time, and Rex reaches the exit.
		/// </summary>
		public static void RunToExit(ColliderDispatcher exit, float time)
		{
			MissionHost.Tap(KeyCode.Z);
			// Steps frame by frame, so the finish time overshoots the target by at most one frame;
			// if the clock never reaches the target, this loop never ends.
			while (GameManager.ClockTime < time) {
				EngineHost.Step();
			}
			EngineHost.TriggerEnter(exit.GetComponent<Collider2D>(), GameManager.instance.player1.bodyColliders.GetComponent<Collider2D>());
		}

		/// <summary>
		/// A bonus warp at pos (on and off sprites, its trigger) leading to a bonus room prefab:
		/// the room's exit platform with its trigger, and spikes.
		/// </summary>
		public static BonusWarpScript AddBonusWarp(Vector3 pos)
		{
			// Room layout relative to its origin: the exit platform 4 units right, the killing
			// spikes 1 unit right.
			var roomPrefab = EngineHost.Prefab("BonusRoom");
			var exit = Scenes.Child(roomPrefab, "ExitPlatform");
			exit.transform.localPosition = new Vector3(4, 0, 0);
			var exitTrigger = Scenes.Child(exit, "Trigger");
			exitTrigger.AddComponent<BoxCollider2D>().isTrigger = true;
			exitTrigger.AddComponent<ColliderDispatcher>();
			var spikes = Scenes.Child(roomPrefab, "Spikes");
			spikes.tag = GameTags.KillPlayer;
			spikes.transform.localPosition = new Vector3(1, 0, 0);
			spikes.AddComponent<BoxCollider2D>().isTrigger = true;
			var room = roomPrefab.AddComponent<BonusRoomManager>();
			room.warpOutPlatform = exit.transform;

			// Built inactive like the exit platform, so BonusWarpScript has its sprites and room
			// prefab when it first runs.
			var warp = new GameObject("BonusWarp");
			warp.SetActive(false);
			warp.transform.position = pos;
			var trigger = Scenes.Child(warp, "Trigger");
			trigger.AddComponent<BoxCollider2D>().isTrigger = true;
			trigger.AddComponent<ColliderDispatcher>();
			var script = warp.AddComponent<BonusWarpScript>();
			script.OnSprite = Scenes.Child(warp, "On");
			script.OffSprite = Scenes.Child(warp, "Off");
			script.bonusRoomPrefab = roomPrefab.transform;
			warp.SetActive(true);
			return script;
		}

		/// <summary>
		/// The game-over screen with its three endings, and the Speed Run end-of-run screen.
		/// </summary>
		public static EndScreens AddEndScreens(GuiManager gui)
		{
			// The game-over screen carries one child per ending and a continue button that leads
			// to the speed-run screen.
			var screens = new EndScreens();
			var over = screens.gameOver = Scenes.AddScreen<NGUI_GameOver>(gui);
			over.radEnding = Scenes.Child(over.gameObject, "Rad");
			over.sadEnding = Scenes.Child(over.gameObject, "Sad");
			over.badEnding = Scenes.Child(over.gameObject, "Bad");
			over.continueButton = Button(over.gameObject, "Continue");

			var speed = screens.speedRun = Scenes.AddScreen<SpeedRunGameOverGui>(gui);
			speed.timeText = Text(speed.gameObject, "Time");
			speed.rankText = Text(speed.gameObject, "Rank");
			speed.treasureTeaserText = Text(speed.gameObject, "Teaser");
			speed.winContent = Scenes.Child(speed.gameObject, "Win");
			speed.continueButton = Button(speed.gameObject, "Continue");
			speed.underlay = Scenes.Child(speed.gameObject, "Underlay").transform;

			return screens;
		}
	}
}
