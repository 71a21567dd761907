/*
 * Loads a galaxy map scene built by hand and checks docking, planet locks from earned stars, map
 * achievements, the pause and demo screens, the highscore list with its tabs, the target machine
 * and ghost picking. GalaxyScene.Register makes Build the map scene's builder, and Load opens the
 * scene with Application.LoadLevel and advances 1.5 s. BuildApp adds the screens the map opens.
 * Board helpers seed SteamHost entries with scores in milliseconds. Capture redirects Console
 * output so a test can count log lines.
 */
using System;
using System.IO;
using System.Linq;
using Seltemex.JumpJetRex;
using Seltemex.Libs;
using Steamworks;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class GalaxyTests : GameTest
	{
		[Fact]
		public void S10_DockAtAnUnlockedPlanetAndEnterIt()
		{
			GalaxyScene.BuildApp();
			GalaxyScene.Register();
			EngineHost.RegisterScene(LevelNames.FlowRider, () => { });
			// Checks that the save file is written only once the level is entered, not when the
			// ship docks.
			string savePath = Path.Combine(saveFolder, AppManager.SaveFileName);

			// Everything inside runs with console output captured, so the LoadLevel log lines can
			// be counted afterwards.
			string log = GalaxyScene.Capture(() => {
				GalaxyScene.Load();
				// The ship starts at the home base; a click on Flow Rider flies it there.
				EngineHost.Click(GalaxyScene.Planet(LevelNames.FlowRider).GetComponentInChildren<SimpleTouchControl>().gameObject);
				EngineHost.Run(2f);
				Assert.Same(GalaxyScene.Planet(LevelNames.FlowRider), GalaxyManager.instance.galaxyGui.CurrentPlanet);
				Assert.False(File.Exists(savePath));
				// The background's far layer stays in view as the camera follows the ship.
				var bg1 = UnityEngine.Object.FindObjectOfType<GalaxyBgScript>().bg1;
				Assert.True(Vector2.Distance(bg1.position, AppManager.Camera.transform.position) < 0.5f);

				// The first Return and the second together enter the level; the log must show
				// exactly one LoadLevel for it.
				GalaxyScene.Tap(KeyCode.Return);
				GalaxyScene.Tap(KeyCode.Return);
				EngineHost.Run(1f);
			});

			Assert.True(File.Exists(savePath));
			Assert.Equal(1, GalaxyScene.Count(log, "[AppManager] LoadLevel " + LevelNames.FlowRider));
			Assert.Equal(LevelNames.FlowRider, Application.loadedLevelName);

			// Loading the map again places the ship at the dock of the planet it left from, which
			// is also the current planet.
			GalaxyScene.Load();
			var planet = GalaxyScene.Planet(LevelNames.FlowRider);
			Assert.True(Vector2.Distance(planet.dockPoint.position, GalaxyManager.instance.shipScript.transform.position) < 0.001f);
			Assert.Same(planet, GalaxyManager.instance.galaxyGui.CurrentPlanet);
		}

		[Fact]
		public void S10_RequiredStarsLockBossesUntilEarned()
		{
			GalaxyScene.BuildApp();
			GalaxyScene.Register();
			GalaxyScene.Load();

			// Hard: 70% of the 3 timed stars before Boss 1, plus one; Boss 2 follows a boss with no stars.
			var boss1 = GalaxyScene.Planet(LevelNames.Boss1);
			// 70% of 3 stars is 2.1, taken as 2, plus one gives 3 required stars.
			Assert.Equal(3, boss1.NumStarsRequired);
			Assert.Equal(GalaxyPlanetScript.State.LOCKED, boss1.PlanetState);
			Assert.Equal(GalaxyPlanetScript.State.BOSS_LOCKED, GalaxyScene.Planet(LevelNames.Boss2).PlanetState);
			Assert.Equal(GalaxyPlanetScript.State.NEW, GalaxyScene.Planet(LevelNames.FlowRider).PlanetState);

			// OK at a locked planet does nothing.
			GalaxyScene.DockAt(LevelNames.Boss1);
			GalaxyScene.Tap(KeyCode.Return);
			EngineHost.Run(1f);
			Assert.Equal(LevelNames.GalaxyMap, Application.loadedLevelName);

			var save = AppManager.CurrentSave;
			// Levels are looked up by scene file name, so ".unity" is appended.
			var flowRider = save.GetLevelProgress(AppManager.GameLevels.GetLevelByScene(LevelNames.FlowRider + ".unity"));
			// Flow Rider's three stars meet Boss 1's requirement of 3, and a star on Boss 1 means
			// Boss 2 no longer follows a boss with no stars.
			flowRider.CollectStar(StarType.normal);
			flowRider.CollectStar(StarType.timeTrial);
			flowRider.CollectStar(StarType.noDeaths);
			save.GetLevelProgress(AppManager.GameLevels.GetLevelByScene(LevelNames.Boss1 + ".unity")).CollectStar(StarType.normal);
			GalaxyScene.Load();

			Assert.False(GalaxyScene.Planet(LevelNames.Boss1).IsLocked);
			Assert.False(GalaxyScene.Planet(LevelNames.Boss2).IsLocked);
		}

		[Fact]
		public void S10_MapAchievementsFireForThreeMasteredLevels()
		{
			GalaxyScene.BuildApp();
			GalaxyScene.Register();
			var save = AppManager.CurrentSave;
			// Every star and coin on all three non-home levels, plus a dino egg, before the map
			// loads.
			foreach (var scene in new[] { LevelNames.FlowRider, LevelNames.Boss1, LevelNames.Boss2 }) {
				var level = AppManager.GameLevels.GetLevelByScene(scene + ".unity");
				var progress = save.GetLevelProgress(level);
				progress.CollectStar(StarType.normal);
				progress.CollectStar(StarType.timeTrial);
				progress.CollectStar(StarType.noDeaths);
				save.CollectAllCoins(level);
			}
			save.CollectItem(CollectibleType.DinoEgg, LevelNames.FlowRider);
			GalaxyScene.Load();

			foreach (var name in new[] { "fedrex", "rexbox", "masterone", "masterall" }) {
				bool achieved;
				SteamUserStats.GetAchievement(name, out achieved);
				// The achievement name is the failure message, so a failed check says which one is
				// missing.
				Assert.True(achieved, name);
			}
		}

		[Fact]
		public void S11_GalaxyPauseWithoutQuitInArcadeGoesToDinoBase()
		{
			// The arcade flag is static, so finally clears it even when an assert fails, and later
			// tests still see the default.
			AppManager.enableArcadeMode = true;
			try {
				GalaxyScene.BuildApp();
				GalaxyScene.Register();
				GalaxyScene.Load();

				GalaxyScene.Tap(KeyCode.Escape);
				var pause = AppManager.Gui.ActiveGui as NGUI_GalaxyPause;
				Assert.NotNull(pause);
				Assert.False(pause.quitDesktopButton.isEnabled);

				NGUIHost.Click(pause.dinoBaseButton.gameObject);
				// In arcade mode the Dino Base button loads Rex's room within one step.
				EngineHost.Step();
				Assert.Equal(LevelNames.RexsRoom, Application.loadedLevelName);
			} finally {
				AppManager.enableArcadeMode = false;
			}
		}

		[Fact]
		public void S11_DemoThanksOnceBoss2IsDoneOpensTheStore()
		{
			AppManager.enableDemoMode = true;
			try {
				GalaxyScene.BuildApp();
				GalaxyScene.Register();
				// Boss 2 fully starred is the condition for the demo's thanks screen when the map
				// loads.
				var boss2 = AppManager.CurrentSave.GetLevelProgress(AppManager.GameLevels.GetLevelByScene(LevelNames.Boss2 + ".unity"));
				boss2.CollectStar(StarType.normal);
				boss2.CollectStar(StarType.timeTrial);
				boss2.CollectStar(StarType.noDeaths);

				string log = GalaxyScene.Capture(() => {
					GalaxyScene.Load();
					var thanks = AppManager.Gui.ActiveGui as NGUI_DemoThanks;
					Assert.NotNull(thanks);
					// OK asks for the store overlay with the app id, and Cancel then leaves the
					// thanks screen, back on the galaxy screen.
					NGUIHost.Click(thanks.okButton.gameObject);
					NGUIHost.Click(thanks.cancelButton.gameObject);
					EngineHost.Step();
				});

				Assert.Contains("Store overlay: app " + AppManager.SteamAppId, log);
				Assert.Equal(GuiScreen.Galaxy, AppManager.Gui.currentScreen);
				// The demo keeps out the planets that are not in it.
				Assert.True(GalaxyScene.Planet(LevelNames.FlowRider).IsLocked);
				Assert.False(GalaxyScene.Planet(LevelNames.Tutorial).IsLocked);
			} finally {
				AppManager.enableDemoMode = false;
			}
		}

		[Fact]
		public void S12_HighscoreListShowsTopTenAndLightsOwnRow()
		{
			GalaxyScene.BuildApp();
			GalaxyScene.Register();
			var level = AppManager.GameLevels.GetLevelByScene(LevelNames.FlowRider + ".unity");
			// 14 other players, 10 s to 24 s but none at 14 s; the player's own 14.5 s is fifth.
			GalaxyScene.FillBoard(level, 15, 14.5f);

			GalaxyScene.Load();
			GalaxyScene.DockAt(LevelNames.FlowRider);
			GalaxyScene.Tap(KeyCode.Space);
			EngineHost.Run(0.5f);

			var rows = GalaxyScene.Rows();
			// The first ten rows carry ranks 1. to 10., and only row index 4, the fifth, is lit
			// white.
			Assert.Equal(Enumerable.Range(1, 10).Select(r => r + "."), rows.Select(r => r.nameText.text.Split(' ')[0]));
			Assert.Equal(new[] { 4 }, Enumerable.Range(0, 10).Where(i => rows[i].nameText.color == Color.white));
			var progress = AppManager.CurrentSave.GetLevelProgress(level);
			// The rank the board gives back is stored on the level's progress, next to the best
			// time.
			Assert.Equal(5, progress.GlobalRank);
			Assert.Equal(14.5f, progress.bestTime);
		}

		[Fact]
		public void S12_FriendsAndNearbyTabs()
		{
			GalaxyScene.BuildApp();
			GalaxyScene.Register();
			var level = AppManager.GameLevels.GetLevelByScene(LevelNames.FlowRider + ".unity");
			// The player's 20.5 s is 11th of 20; two of the others are friends.
			GalaxyScene.FillBoard(level, 20, 20.5f);
			SteamHost.Friends.Add(1002);
			SteamHost.Friends.Add(1015);

			GalaxyScene.Load();
			GalaxyScene.DockAt(LevelNames.FlowRider);
			GalaxyScene.Tap(KeyCode.Space);
			EngineHost.Run(0.5f);
			var scores = AppManager.Gui.GetComponentInChildren<NGUI_HighscoreScript>(true);

			NGUIHost.Click(scores.friendsTab.gameObject);
			EngineHost.Run(0.5f);
			// Rival2 (id 1002, 12 s) is 3rd; Rival15 (id 1015, 26 s) has 16 faster entries
			// including the player, so it is 17th.
			Assert.Equal(new[] { "3. Rival2", "11. Player", "17. Rival15" }, GalaxyScene.Rows().Select(r => r.nameText.text));

			NGUIHost.Click(scores.rivalsTab.gameObject);
			EngineHost.Run(0.5f);
			var rows = GalaxyScene.Rows();
			// Nearby shows ranks 3 to 12, around the player's 11th.
			Assert.Equal(Enumerable.Range(3, 10).Select(r => r + "."), rows.Select(r => r.nameText.text.Split(' ')[0]));
			Assert.Equal("11. Player", rows.Single(r => r.nameText.color == Color.white).nameText.text);
		}

		[Fact]
		public void G11_TargetMachineBanksTheComboAndPostsIt()
		{
			GalaxyScene.BuildApp();
			TargetMachineScript machine = null;
			Scenes.RegisterLevel(LevelNames.Tutorial, Vector3.zero, () => machine = GalaxyScene.BuildTargetMachine(new Vector3(1, 1, 0)));
			Application.LoadLevel(LevelNames.Tutorial);
			EngineHost.Run(1f);
			// Someone else has scored more on the machine's board, which sorts high scores first.
			SteamHost.AddEntry("Target-Machine", 2000, "Ace", 50000);
			int coins = AppManager.CurrentSave.NumCoins;

			// Rex flips into the target.
			var rex = GameManager.instance.player1;
			// Holding V for two frames starts a flip, whose colliders are then active to hit the
			// target.
			EngineHost.Press(KeyCode.V);
			EngineHost.Step(2);
			EngineHost.ReleaseAll();
			Assert.True(rex.flipColliders.gameObject.activeInHierarchy);
			EngineHost.TriggerEnter(machine.targetCollider.GetComponent<Collider2D>(), rex.flipColliders.GetComponent<Collider2D>());
			Assert.Equal("5", machine.scoreText.text);
			// The 5 points are banked as coins and as the best machine score within 3.5 s.
			EngineHost.Run(3.5f);

			Assert.Equal(coins + 5, AppManager.CurrentSave.NumCoins);
			Assert.Equal(5, AppManager.CurrentSave.GameStats.bestTargetMachineScore);
			Assert.Equal("2", machine.rankText.text);
			Assert.Equal("Ace", machine.highScoreUserText.text);
		}

		[Fact]
		public void S13_PickThreeGhostRunsAndRaceThem()
		{
			GalaxyScene.BuildApp();
			Scenes.RegisterLevel(LevelNames.FlowRider);
			var level = AppManager.GameLevels.GetLevelByScene(LevelNames.FlowRider + ".unity");
			for (int i = 0; i < 4; i++) {
				// Four rivals, ids 3000-3003, at 30-33 s (30000-33000 ms), each with a ghost run
				// attached to the entry.
				SteamHost.AddEntry(level.name, 3000 + (ulong)i, "Rival" + i, (30 + i) * 1000, GalaxyScene.GhostRun(level, 3000 + (ulong)i, "Rival" + i));
			}
			Application.LoadLevel(LevelNames.FlowRider);
			EngineHost.Run(2f);

			GalaxyScene.Tap(KeyCode.Escape);
			var pause = Assert.IsType<NGUI_MissionPause>(AppManager.Gui.ActiveGui);
			NGUIHost.Click(pause.ghostButton.gameObject);
			EngineHost.Run(0.5f);
			var scores = Assert.IsType<NGUI_HighscoreScript>(AppManager.Gui.ActiveGui);
			var rows = GalaxyScene.Rows();
			Assert.Equal(4, rows.Length);
			foreach (var row in rows) {
				// After all four toggles are clicked, only the last three stay selected and the
				// first row's toggle is off.
				NGUIHost.Click(row.ghostToggle.gameObject);
			}
			Assert.Equal(new ulong[] { 3001, 3002, 3003 }, scores.selectedGhosts);
			Assert.Equal(new[] { false, true, true, true }, rows.Select(r => r.ghostToggle.value));

			NGUIHost.Click(scores.confirmButton.gameObject);
			EngineHost.Step();
			Assert.IsType<NGUI_MissionPause>(AppManager.Gui.ActiveGui);
			// Runner names are sorted because the order the runners appear in is not checked.
			Assert.Equal(new[] { "Rival1", "Rival2", "Rival3" }, GameManager.GhostRunners.Select(r => r.runData.userName).OrderBy(n => n));

			// Opened again, the picker shows the three racing; going back keeps them.
			NGUIHost.Click(pause.ghostButton.gameObject);
			EngineHost.Run(0.5f);
			Assert.Equal(new[] { false, true, true, true }, GalaxyScene.Rows().Select(r => r.ghostToggle.value));
			// Back from the reopened picker keeps the three runners already racing.
			NGUIHost.Click(scores.backButton0.gameObject);
			EngineHost.Step();
			Assert.Equal(3, GameManager.GhostRunners.Count);
		}
	}

	/// <summary>
	/// The galaxy map scene as the host would set it up, and the app's screens that the map opens.
	/// </summary>
	public static class GalaxyScene
	{
		/// <summary>
		/// The app prefab with the galaxy's screens added to its GUI.
		/// </summary>
		public static AppManager BuildApp()
		{
			// Starts from the shared app prefab and adds the pause, demo-thanks, highscore and
			// message screens the map can open.
			var app = Scenes.BuildApp();
			var gui = AppManager.Gui;

			var pause = Scenes.AddScreen<NGUI_GalaxyPause>(gui);
			pause.dinoBaseButton = Button(pause.gameObject, "DinoBase");
			pause.quitTitleButton = Button(pause.gameObject, "QuitTitle");
			pause.quitDesktopButton = Button(pause.gameObject, "QuitDesktop");
			pause.settingsButton = Button(pause.gameObject, "Settings");
			pause.backButton = Button(pause.gameObject, "Back");

			var thanks = Scenes.AddScreen<NGUI_DemoThanks>(gui);
			thanks.okButton = Button(thanks.gameObject, "Ok");
			thanks.cancelButton = Button(thanks.gameObject, "Cancel");

			AddHighscores(gui);
			MenuScenes.AddMessageDialog(gui);
			return app;
		}

		/// <summary>
		/// The highscore list screen: tabs, rows with and without the ghost toggle, buttons.
		/// </summary>
		public static NGUI_HighscoreScript AddHighscores(GuiManager gui)
		{
			// Each ghost and no-ghost variant (headers, buttons, row template) is its own child,
			// so the screen can swap between them.
			var scores = Scenes.AddScreen<NGUI_HighscoreScript>(gui);
			var go = scores.gameObject;
			scores.headers = Scenes.Child(go, "Headers").transform;
			scores.headers_NoGhost = Scenes.Child(go, "HeadersNoGhost").transform;
			scores.content = Scenes.Child(go, "Content").transform;
			scores.loadingSpinner = Scenes.Child(go, "Spinner").transform;
			scores.noScoresFound = Scenes.Child(go, "NoScores").transform;
			scores.buttons = Scenes.Child(go, "Buttons").transform;
			scores.buttons_NoGhost = Scenes.Child(go, "ButtonsNoGhost").transform;
			scores.backButton0 = Button(scores.buttons.gameObject, "Back");
			scores.backButton1 = Button(scores.buttons_NoGhost.gameObject, "Back");
			scores.confirmButton = Button(scores.buttons.gameObject, "Confirm");
			scores.resetButton = Button(scores.buttons.gameObject, "Reset");
			scores.levelTitle = Scenes.Child(go, "Title").AddComponent<TextMeshPro>();
			scores.rendererTemplate = Row(scores.content.gameObject, "Row");
			scores.rendererTemplate_NoGhost = Row(scores.content.gameObject, "RowNoGhost");
			scores.worldTab = Tab(go, "World");
			scores.friendsTab = Tab(go, "Friends");
			scores.rivalsTab = Tab(go, "Nearby");
			// The three tabs share toggle group 1, so NGUI switches the others off when one turns
			// on; World starts on.
			scores.worldTab.value = true;
			return scores;
		}

		/// <summary>
		/// The target machine of a level: score, best score and rank texts, the target (a trigger)
		/// and the flasher over its sprite.
		/// </summary>
		public static TargetMachineScript BuildTargetMachine(Vector3 pos)
		{
			// Built inactive so every text and the target are assigned before TargetMachineScript
			// first runs.
			var go = new GameObject("TargetMachine");
			go.SetActive(false);
			go.transform.position = pos;
			var machine = go.AddComponent<TargetMachineScript>();
			machine.highScoreUserText = Scenes.Child(go, "HighScoreUser").AddComponent<TextMeshPro>();
			machine.highScoreText = Scenes.Child(go, "HighScore").AddComponent<TextMeshPro>();
			machine.rankText = Scenes.Child(go, "Rank").AddComponent<TextMeshPro>();
			machine.scoreText = Scenes.Child(go, "Score").AddComponent<TextMeshPro>();
			var target = Scenes.Child(go, "Target");
			target.AddComponent<BoxCollider2D>().isTrigger = true;
			machine.targetCollider = target.AddComponent<ColliderDispatcher>();
			Scenes.Child(go, "Sprite").AddComponent<tk2dSprite>();
			go.AddComponent<SpriteFlasher>();
			go.SetActive(true);
			return machine;
		}

		/// <summary>
		/// The level's board with count entries: other players 1000, 1001... at 10 s, 11 s... (the
		/// whole second of the player's time skipped), and the player's own time posted by the game.
		/// </summary>
		public static void FillBoard(LevelData level, int count, float ownTime)
		{
			// Walks whole seconds from 10, skips the second equal to the player's truncated time
			// and adds count - 1 rivals at s * 1000 ms; with 15 and 14.5 that is 10-13 and 15-24
			// s. With a count of 0 or 1 no rivals are added.
			int n = 0;
			for (int s = 10; n < count - 1; s++) {
				if (s == (int)ownTime) continue;
				SteamHost.AddEntry(level.name, 1000 + (ulong)n, "Rival" + n, s * 1000);
				n++;
			}
			// The player's time goes through the game's own posting code, keeping the best, with a
			// callback that ignores the result.
			Highscores.PostTime(level.name, ownTime, null, Highscores.UpdateMethod.keepBest, e => { });
		}

		/// <summary>
		/// A shared ghost run of the level as another user posted it: two samples, a short hop.
		/// </summary>
		public static byte[] GhostRun(LevelData level, ulong steamId, string userName)
		{
			// Two samples 0.5 s apart, a hop from y 0.2 to 0.4, with the finish time set to 30 s.
			var run = new GhostRideData { steamId = steamId, userName = userName, sceneName = level.SceneName, finishTime = 30 };
			run.states.Add(new GhostState { posX = 0, posY = 0.2f, clockTime = 0, isAlive = true });
			run.states.Add(new GhostState { posX = 0.5f, posY = 0.4f, clockTime = 0.5f, isAlive = true });
			return Seltemex.Core.Serializer.Serialize(run, true);
		}

		public static void Register()
		{
			// From here on, loading the map scene runs Build to create its objects.
			EngineHost.RegisterScene(LevelNames.GalaxyMap, Build);
		}

		/// <summary>
		/// Loads the map and waits until it has faded in and the ship has docked.
		/// </summary>
		public static void Load()
		{
			Application.LoadLevel(LevelNames.GalaxyMap);
			EngineHost.Run(1.5f);
		}

		/// <summary>
		/// The camera; home base (Tutorial), Flow Rider, Boss 1 and Boss 2 from left to right; each
		/// docks below itself.
		/// </summary>
		static void Build()
		{
			// Planets sit at x = 0, 4, 8, 12 on y = 2; the first becomes the manager's home base.
			Scenes.BuildCamera();
			var planets = new[] {
				Planet(LevelNames.Tutorial, 0, false, true),
				Planet(LevelNames.FlowRider, 4, false, false),
				Planet(LevelNames.Boss1, 8, true, false),
				Planet(LevelNames.Boss2, 12, true, true)
			};

			var ship = new GameObject("Ship");
			ship.SetActive(false);
			ship.AddComponent<GalaxyShipScript>();

			var guiGo = new GameObject("GalaxyGui");
			guiGo.SetActive(false);
			var gui = guiGo.AddComponent<GalaxyGuiScript>();
			gui.levelPopup = Popup(guiGo, "LevelPopup");
			gui.levelPopupBasic = Popup(guiGo, "BasicPopup");
			gui.simplePopup = Scenes.Child(guiGo, "SimplePopup").transform;
			gui.globalHighScoresButton = Scenes.Child(guiGo, "GlobalHighscores").transform;
			gui.totalStarsText = Scenes.Child(guiGo, "TotalStars").AddComponent<TextMeshPro>();
			gui.coinsText = Scenes.Child(guiGo, "Coins").AddComponent<TextMeshPro>();
			gui.topContainer = Scenes.Child(guiGo, "Top").transform;
			gui.topLeftPin = Scenes.Child(gui.topContainer.gameObject, "TopLeft").transform;
			gui.topRightPin = Scenes.Child(gui.topContainer.gameObject, "TopRight").transform;
			var go = Scenes.Child(guiGo, "Go");
			gui.goButton = go.AddComponent<tk2dSprite>();
			go.AddComponent<SimpleTouchControl>();

			var managerGo = new GameObject("GalaxyManager");
			managerGo.SetActive(false);
			var manager = managerGo.AddComponent<GalaxyManager>();
			manager.homeBase = planets[0];
			manager.asteroid = Scenes.Child(managerGo, "Asteroid").transform;
			manager.GalaxyBg = Scenes.Child(managerGo, "Bg");
			var bg = manager.GalaxyBg.AddComponent<GalaxyBgScript>();
			bg.bg0 = Scenes.Child(bg.gameObject, "Bg0").transform;
			bg.bg1 = Scenes.Child(bg.gameObject, "Bg1").transform;

			// Every object was built inactive and is activated only after its fields are set:
			// planets first, then ship and GUI, and the manager last.
			foreach (var planet in planets) {
				planet.gameObject.SetActive(true);
			}
			ship.SetActive(true);
			guiGo.SetActive(true);
			managerGo.SetActive(true);
		}

		static GalaxyPlanetScript Planet(string scene, float x, bool boss, bool inDemo)
		{
			var go = new GameObject(scene);
			go.SetActive(false);
			go.transform.position = new Vector3(x, 2, 0);
			var planet = go.AddComponent<GalaxyPlanetScript>();
			planet.SceneName = scene;
			planet.isBossPlanet = boss;
			planet.includeInDemo = inDemo;
			planet.planetSprite = Scenes.Child(go, "Sprite").AddComponent<tk2dSprite>();
			planet.planetOverlay = Scenes.Child(go, "Overlay").AddComponent<tk2dSprite>();
			planet.completedFlag = Scenes.Child(go, "Flag").transform;
			planet.dockPoint = Scenes.Child(go, "Dock").transform;
			// The dock point is 1 unit below the planet, where the ship waits.
			planet.dockPoint.localPosition = new Vector3(0, -1, 0);
			Scenes.Child(go, "Touch").AddComponent<SimpleTouchControl>();

			var gui = Scenes.Child(go, "Gui").AddComponent<GalaxyPlanetGui>();
			gui.requiredStars = Scenes.Child(gui.gameObject, "RequiredStars").transform;
			Scenes.Child(gui.requiredStars.gameObject, "Count").AddComponent<TextMeshPro>();
			gui.progressStars = Scenes.Child(gui.gameObject, "ProgressStars").transform;
			gui.newText = Scenes.Child(gui.gameObject, "New").transform;
			return planet;
		}

		static GalaxyPopupScript Popup(GameObject parent, string name)
		{
			var go = Scenes.Child(parent, name);
			var popup = go.AddComponent<GalaxyPopupScript>();
			popup.levelName = Scenes.Child(go, "Name").AddComponent<TextMeshPro>();
			popup.rankText = Scenes.Child(go, "Rank").AddComponent<TextMeshPro>();
			popup.timeText = Scenes.Child(go, "Time").AddComponent<TextMeshPro>();
			popup.treasureText = Scenes.Child(go, "Treasure").AddComponent<TextMeshPro>();
			popup.completedBg = Scenes.Child(go, "CompletedBg").transform;
			popup.goButton = Scenes.Child(go, "Go").AddComponent<SimpleTouchControl>();
			return popup;
		}

		/// <summary>
		/// NGUI buttons for these screens, unlike the touch-control buttons in FinishScenes.
		/// </summary>
		static UIButton Button(GameObject parent, string name)
		{
			return Scenes.Child(parent, name).AddComponent<UIButton>();
		}

		static UIToggle Tab(GameObject parent, string name)
		{
			var tab = Scenes.Child(parent, name).AddComponent<UIToggle>();
			tab.group = 1;
			return tab;
		}

		/// <summary>
		/// A leaderboard row template; its texts are grey until a row is lit.
		/// </summary>
		static Transform Row(GameObject parent, string name)
		{
			var go = Scenes.Child(parent, name);
			var row = go.AddComponent<HighscoreItemRenderer>();
			row.nameText = Scenes.Child(go, "Name").AddComponent<TextMeshPro>();
			row.scoreText = Scenes.Child(go, "Score").AddComponent<TextMeshPro>();
			row.nameText.color = row.scoreText.color = Color.grey;
			row.underlay = Scenes.Child(go, "Underlay").transform;
			row.ghostToggle = Scenes.Child(go, "Ghost").AddComponent<UIToggle>();
			return go.transform;
		}

		public static GalaxyPlanetScript Planet(string scene)
		{
			// Single throws unless exactly one planet has this scene name.
			return UnityEngine.Object.FindObjectsOfType<GalaxyPlanetScript>().Single(p => p.SceneName == scene);
		}

		/// <summary>
		/// Flies the ship to the planet's dock and waits until it has docked.
		/// </summary>
		public static void DockAt(string scene)
		{
			// A click on the planet's touch control starts the flight, and 5 s is allowed for
			// docking.
			EngineHost.Click(Planet(scene).GetComponentInChildren<SimpleTouchControl>().gameObject);
			EngineHost.Run(5f);
		}

		/// <summary>
		/// The rows the highscore screen shows, top first.
		/// </summary>
		public static HighscoreItemRenderer[] Rows()
		{
			// Includes an inactive screen; rows are sorted by world height, highest first, which
			// is the order shown.
			var scores = AppManager.Gui.GetComponentInChildren<NGUI_HighscoreScript>(true);
			return scores.content.GetComponentsInChildren<HighscoreItemRenderer>()
				.OrderByDescending(r => r.transform.position.y).ToArray();
		}

		/// <summary>
		/// Presses and releases a key over two frames.
		/// </summary>
		public static void Tap(KeyCode key)
		{
			// The press and the release each get their own frame, so the key reads as down for one
			// frame and then up.
			EngineHost.Press(key);
			EngineHost.Step();
			EngineHost.Release(key);
			EngineHost.Step();
		}

		/// <summary>
		/// Runs the action and gives back what it logged, still printing it.
		/// </summary>
		public static string Capture(Action action)
		{
			// The old writer is restored and the captured text echoed in finally, even if the
			// action throws on a failed assert.
			var log = new StringWriter();
			var console = Console.Out;
			Console.SetOut(log);
			try {
				action();
			} finally {
				Console.SetOut(console);
				console.Write(log);
			}
			return log.ToString();
		}

		public static int Count(string text, string part)
		{
			int count = 0;
			// The search restarts one character after each match, so overlaps count: "aa" in "aaa"
			// gives 2.
			for (int i = text.IndexOf(part); i >= 0; i = text.IndexOf(part, i + 1)) count++;
			return count;
		}
	}
}
