using System.Collections.Generic;
using System.Linq;
using InControl;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using Seltemex.Libs;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MultiplayerTests : GameTest
	{
		[Fact]
		public void P1_PadsJoinInThePlayerSelectRoomAndTheDoorOpensTheLobby()
		{
			Versus.BuildApp();
			Versus.RegisterPlayerSelect();
			EngineHost.RegisterScene(LevelNames.PvPLobby, () => { });
			Scenes.ChooseOnMainMenu(menu => menu.versusButton);
			var room = Object.FindObjectOfType<PlayerSelectRoomManager>();
			var pad1 = Versus.Pad();
			var pad2 = Versus.Pad();

			Versus.Tap(pad1, InputControlType.Action1);
			EngineHost.Run(2.5f);
			var p1 = AppManager.Players.Player1.Instance;
			Assert.Same(pad1, p1.inputSource.device);
			Assert.Equal(room.warpInPositions[0].position.x, p1.Pos.x, 3);
			Assert.True(room.startGameWarp.IsLocked);

			Versus.Tap(pad2, InputControlType.Action1);
			EngineHost.Run(2.5f);
			Assert.Same(pad2, AppManager.Players.Player2.Instance.inputSource.device);
			Assert.False(room.startGameWarp.IsLocked);

			// P2 dies while P1 stands in the door: it locks and Up does not open it.
			var door = room.startGameWarp;
			EngineHost.TriggerEnter(door.GetComponent<Collider2D>(), p1.bodyColliders.GetComponent<Collider2D>());
			EngineHost.Step();
			Assert.True(door.IsActive);
			Versus.Wake(pad2);
			Versus.Hit(Versus.Spikes(), AppManager.Players.Player2.Instance);
			EngineHost.Step();
			Versus.Tap(pad1, InputControlType.DPadUp);
			EngineHost.Run(1.5f);
			Assert.Equal(LevelNames.PlayerSelect, Application.loadedLevelName);
			Assert.True(door.lockedDoor.gameObject.activeSelf);
			Assert.False(door.normalDoor.gameObject.activeSelf || door.activeDoor.gameObject.activeSelf);

			Versus.Tap(pad2, InputControlType.Action1);
			EngineHost.Run(2.5f);
			EngineHost.TriggerEnter(door.GetComponent<Collider2D>(), p1.bodyColliders.GetComponent<Collider2D>());
			EngineHost.Step();
			Assert.True(door.IsActive);
			pad1.Press(InputControlType.DPadUp);
			EngineHost.Run(1.5f);

			Assert.Equal(LevelNames.PvPLobby, Application.loadedLevelName);
			Assert.Equal(2, AppManager.Players.sources.Count(s => s != null));
		}

		[Fact]
		public void P1_AFifthPadIsIgnored()
		{
			Versus.BuildApp();
			Versus.RegisterPlayerSelect();
			Application.LoadLevel(LevelNames.PlayerSelect);
			EngineHost.Step();
			var pads = Enumerable.Range(0, 5).Select(i => Versus.Pad()).ToList();

			foreach (var pad in pads) {
				Versus.Tap(pad, InputControlType.Action1);
			}
			EngineHost.Run(2.5f);

			Assert.Equal(4, AppManager.Players.instances.Count);
			Assert.False(InputManager.IsDeviceBusy(pads[4]));
		}

		[Fact]
		public void P2_ShootingTheModeBlockChangesModeAndMapsAndTheDoorLoadsTheMap()
		{
			Versus.BuildApp();
			var pads = Versus.Join(2);
			Versus.RegisterLobby();
			var loaded = false;
			EngineHost.RegisterScene(LevelNames.PvPTerritories_CrashCastle, () => loaded = true);
			Application.LoadLevel(LevelNames.PvPLobby);
			EngineHost.Run(3f);
			var lobby = Object.FindObjectOfType<PvPLobbyManager>();
			Assert.Equal(PvPGameModes.DEATHMATCH, lobby.gameSelector.Value);

			var shot = Versus.Shoot(pads[0]);
			EngineHost.TriggerEnter(lobby.gameSelector.nextButton.GetComponent<Collider2D>(), shot.GetComponent<Collider2D>());

			Assert.Equal(PvPGameModes.TERRITORIES, PvPGameManager.selectedMode);
			Assert.Equal("Crash Castle", lobby.mapSelector.Value);
			Assert.Equal("Crash Castle", lobby.mapSelector.modeLabel.text);
			var p1 = AppManager.Players.Player1.Instance;
			EngineHost.Run(1f);
			lobby.startDoor.transform.position = p1.Pos;
			EngineHost.TriggerEnter(lobby.startDoor.GetComponent<Collider2D>(), p1.bodyColliders.GetComponent<Collider2D>());
			pads[0].Press(InputControlType.DPadUp);
			EngineHost.Run(2f);

			Assert.True(loaded);
			Assert.Equal(LevelNames.PvPTerritories_CrashCastle, Application.loadedLevelName);
		}

		[Fact]
		public void P3_RoundsEndAtTheTargetAndFiveWinsEndTheMatch()
		{
			Versus.BuildApp();
			var pads = Versus.Join(3);
			// Player 3 left in the Player Select room: the slot stays, empty.
			AppManager.Players.RemovePlayer(AppManager.Players.Player3);
			Versus.RegisterLobby();
			Versus.RegisterArena(LevelNames.PvPDeathMatch_Blasteroid, mode => mode.AddComponent<PvP_DeathMatchManager>().targetScore = 1);
			Versus.StartArena(LevelNames.PvPDeathMatch_Blasteroid);

			for (int round = 1; round <= PvPGameManager.roundsToWin; round++) {
				Assert.Equal(round, PvPGameManager.currentRound);
				Versus.Wake(pads[1]);
				Versus.Hit(Versus.Shoot(pads[0]), AppManager.Players.Player2.Instance);
				EngineHost.Run(4f);
				if (round == PvPGameManager.roundsToWin) {
					break;
				}
				var roundOver = Assert.IsType<NGUI_PvPRoundOver>(AppManager.Gui.ActiveGui);
				Assert.Equal("Round " + round, roundOver.roundText.text);
				Assert.Equal("Player 1", roundOver.winningName.text);
				var row = roundOver.GetComponentsInChildren<NGUI_PvPRoundOver_ScoreRenderer>().First(r => r.nameText.text == "Player 1");
				Assert.Equal(round, row.stars.Count(star => star.CurrentSprite.name == "TinyStar"));

				EngineHost.Press(KeyCode.Return);
				EngineHost.Step();
				EngineHost.ReleaseAll();
				EngineHost.Run(7f);
			}

			var gameOver = Assert.IsType<NGUI_PvPGameOver>(AppManager.Gui.ActiveGui);
			Assert.Equal(0, PvPGameManager.currentRound);
			EngineHost.Run(3f);
			EngineHost.Press(KeyCode.Return);
			EngineHost.Step();
			EngineHost.ReleaseAll();
			EngineHost.Run(4f);

			Assert.Equal(LevelNames.PvPLobby, Application.loadedLevelName);
			var lobby = Object.FindObjectOfType<PvPLobbyManager>();
			Assert.Equal("0", lobby.warpPlatforms[0].GetComponentInChildren<TextMeshPro>().text);
		}

		[Fact]
		public void P5_CookiesFedToThePigScoreAndADeadPlayerDropsThem()
		{
			Versus.BuildApp();
			var pads = Versus.Join(2);
			// Three cookies where player 1 lands.
			var spot = new Vector3(-0.6f, 0.05f, 0);
			Versus.RegisterArena(LevelNames.PvPCoinGrab_Cashteroid, mode => Versus.CookieMode(mode, 10, spot, spot, spot));
			var manager = Versus.StartArena(LevelNames.PvPCoinGrab_Cashteroid);
			var cookies = Object.FindObjectOfType<PvP_GetTheCookieManager>();
			var p1 = AppManager.Players.Player1.Instance;
			var p2 = AppManager.Players.Player2.Instance;
			Assert.Equal(3, cookies.NumCookies(p1));

			var pig = Object.FindObjectOfType<PvPCookiePigScript>();
			EngineHost.TriggerEnter(pig.GetComponent<BoxCollider2D>(), p1.bodyColliders.GetComponent<Collider2D>());
			EngineHost.Step();
			Assert.Equal(3, manager.GetRoundScore(p1).value);
			Assert.Equal(0, cookies.NumCookies(p1));

			// Fed cookies come back after their cooldown, not at once.
			EngineHost.Run(4f);
			Assert.Equal(0, cookies.NumCookies(p1));
			EngineHost.Run(1.5f);
			Assert.Equal(3, cookies.NumCookies(p1));

			Versus.Wake(pads[0]);
			Versus.Wake(pads[1]);
			Versus.Hit(Versus.Spikes(), p1);
			EngineHost.Step();
			var drop = Object.FindObjectsOfType<PvPCookieDropScript>().Single(d => d.Cookies != null);
			Assert.Equal(3, drop.NumCookies);
			Assert.Equal(0, cookies.NumCookies(p1));
			EngineHost.TriggerEnter(drop.GetComponent<Collider2D>(), p2.bodyColliders.GetComponent<Collider2D>());
			Assert.Equal(3, cookies.NumCookies(p2));
		}

		[Fact]
		public void P6_AnOwnedBlockScoresEachSecondUntilAnotherPlayerEntersItsRegion()
		{
			Versus.BuildApp();
			var pads = Versus.Join(2);
			Versus.RegisterArena(LevelNames.PvPTerritories_CrashCastle, mode => {
				mode.AddComponent<PvP_TerritoriesManager>();
				Versus.TerritoryBlock(mode, new Vector3(1.5f, 0.3f, 0), 0.8f);
			});
			var manager = Versus.StartArena(LevelNames.PvPTerritories_CrashCastle);
			var p1 = AppManager.Players.Player1.Instance;
			var block = Object.FindObjectOfType<PvPTerritoriesBlockScript>();

			EngineHost.TriggerEnter(block.GetComponent<Collider2D>(), Versus.Shoot(pads[0]).GetComponent<Collider2D>());
			EngineHost.Step();
			Assert.Equal(1, manager.GetRoundScore(p1).value);
			EngineHost.Run(3.2f);
			Assert.Equal(4, manager.GetRoundScore(p1).value);

			AppManager.Players.Player2.Instance.transform.position = block.transform.position;
			EngineHost.Run(2f);
			Assert.Equal(4, manager.GetRoundScore(p1).value);
		}

		[Fact]
		public void P7_TheBallThroughANetScoresForThePlayerWhoTouchedItLast()
		{
			Versus.BuildApp();
			Versus.Join(2);
			const string map = "PvPSpaceBall";
			Versus.RegisterArena(map, Versus.SpaceBallMode);
			var manager = Versus.StartArena(map);
			var p1 = AppManager.Players.Player1.Instance;
			var ball = Object.FindObjectOfType<SpaceBallScript>();
			var net = Object.FindObjectOfType<SpaceNetScript>();

			EngineHost.CollisionEnter(ball.GetComponent<Collider2D>(), p1.bodyColliders.GetComponent<Collider2D>());
			Assert.Same(p1, ball.Owner);
			EngineHost.TriggerExit(net.scoreCollider.GetComponent<Collider2D>(), ball.GetComponent<Collider2D>());

			Assert.Equal(1, manager.GetRoundScore(p1).value);
			Assert.Equal(0, manager.GetRoundScore(AppManager.Players.Player2.Instance).value);
		}

		[Fact]
		public void P9_CoopHitMakesAZombieTheLastHitRespawnsBothAndARingNeedsBoth()
		{
			Versus.BuildApp();
			// Co-op from the main menu; the save door and the Player Select room lead here.
			Scenes.ChooseOnMainMenu(menu => menu.coopButton);
			// Player 3 left in the Player Select room; the level starts all the same, with its music.
			var pads = Versus.Join(3);
			AppManager.Players.RemovePlayer(AppManager.Players.Player3);
			RingControlScript ring = null;
			Scenes.RegisterLevel(LevelNames.Tutorial, Vector3.zero, () => ring = Level.Ring(new Vector3(1, 0.5f, 0)));
			Application.LoadLevel(LevelNames.Tutorial);
			EngineHost.Run(4f);
			Assert.Equal(Sounds.Music_Level_01, Sounds.CurrentMusic);
			var p1 = AppManager.Players.Player1.Instance;
			var p2 = AppManager.Players.Player2.Instance;
			Assert.NotNull(p2);
			Versus.Wake(pads[0]);
			Versus.Wake(pads[1]);

			Versus.Hit(Versus.Spikes(), p2);
			Assert.True(p2.model.IsZombie);
			Assert.True(p1.model.IsAlive);

			Versus.Hit(Versus.Spikes(), p1);
			Assert.False(p1.model.IsAlive);
			Assert.False(p2.model.IsAlive);
			EngineHost.Run(6f);

			foreach (var p in new[] { p1, p2 }) {
				Assert.True(p.model.IsAlive);
				Assert.False(p.model.IsZombie);
				Assert.Equal(0f, p.Pos.x, 1);
			}

			// Back on their feet, both pass the ring: it counts on the second pass.
			Versus.Wake(pads[0]);
			Versus.Wake(pads[1]);
			Level.Touch(ring, p1);
			Assert.Equal(0, ring.NumTimesCollected);
			Level.Touch(ring, p2);
			Assert.Equal(1, ring.NumTimesCollected);
		}

		[Fact]
		public void P4_DeathMatchScoresAShotKillButNotAHazard()
		{
			Versus.BuildApp();
			Versus.RegisterArena(LevelNames.PvPDeathMatch_Blasteroid, mode => mode.AddComponent<PvP_DeathMatchManager>());
			// A round played alone hides the second player's panel; with more it shows again.
			Versus.Join(1);
			Versus.StartArena(LevelNames.PvPDeathMatch_Blasteroid);
			var pads = Versus.Join(3);
			var manager = Versus.StartArena(LevelNames.PvPDeathMatch_Blasteroid);
			Assert.True(Object.FindObjectOfType<NGUI_PvPGameGui>().player2Border.gameObject.activeSelf);
			var p1 = AppManager.Players.Player1.Instance;
			var p2 = AppManager.Players.Player2.Instance;
			Versus.Wake(pads[1]);

			// Spikes score nobody; the player comes back, and a shot kill is P1's point.
			Versus.Hit(Versus.Spikes(), p2);
			Assert.False(p2.model.IsAlive);
			Assert.Equal(0, manager.GetRoundScore(p1).value);
			Assert.Equal(0, manager.GetRoundScore(p2).value);

			EngineHost.Run(4f);
			Versus.Wake(pads[1]);
			Assert.True(p2.model.IsAlive);
			Versus.Hit(Versus.Shoot(pads[0]), p2);
			Assert.False(p2.model.IsAlive);
			Assert.Equal(1, manager.GetRoundScore(p1).value);
			Assert.Equal(0, manager.GetRoundScore(p2).value);
			Assert.Equal("1", manager.spawnPoints[0].GetComponentInChildren<TextMeshPro>().text);

			// A flip into P3 kills him, and the kill is P1's.
			EngineHost.Run(1f);
			var p3 = AppManager.Players.instances[2];
			Versus.Wake(pads[2]);
			GameObject killer = null;
			p3.actions.killed += (p, k) => killer = k;
			Versus.Tap(pads[0], InputControlType.LeftBumper);
			Assert.True(p1.model.IsFlipping);
			EngineHost.TriggerEnter(p3.bodyColliders.GetComponent<Collider2D>(), p1.flipColliders.GetComponent<Collider2D>());
			Assert.False(p3.model.IsAlive);
			Assert.Same(p1.gameObject, killer);
		}
	}

	/// <summary>
	/// The app and the scenes of versus play as the host builds them.
	/// </summary>
	static class Versus
	{
		/// <summary>
		/// The app prefab with the Rex prefab the players are made from and the versus screens.
		/// Match state kept in statics from an earlier match is cleared.
		/// </summary>
		public static AppManager BuildApp()
		{
			PvPGameManager.ResetMatch();
			PvPGameManager.selectedMode = PvPGameModes.DEATHMATCH;
			PvPGameManager.selectedMap = null;
			PvPGameManager.selectedCup = PvPRaceTypes.EGG_CUP;
			var app = Scenes.BuildApp();
			AppManager.Players.RexPrefab = Scenes.BuildRexPrefab();
			BuildGameGui(AppManager.Gui);
			BuildRoundOver(AppManager.Gui);
			BuildGameOver(AppManager.Gui);
			var pause = Scenes.AddScreen<NGUI_Pause_PvP>(AppManager.Gui);
			pause.quitButton = Scenes.Child(pause.gameObject, "Quit").AddComponent<UIButton>();
			pause.backButton = Scenes.Child(pause.gameObject, "Back").AddComponent<UIButton>();
			return app;
		}

		/// <summary>
		/// A game pad plugged in.
		/// </summary>
		public static HostInputDevice Pad()
		{
			var pad = new HostInputDevice();
			InputManager.AttachDevice(pad);
			return pad;
		}

		/// <summary>
		/// Presses the button for one frame.
		/// </summary>
		public static void Tap(HostInputDevice pad, InputControlType button)
		{
			pad.Press(button);
			EngineHost.Step();
			pad.Release(button);
			EngineHost.Step();
		}

		/// <summary>
		/// The Player Select room: the camera, four warp-in spots on a floor, the door back to the
		/// title and the start door at the first spot.
		/// </summary>
		public static void RegisterPlayerSelect()
		{
			EngineHost.RegisterScene(LevelNames.PlayerSelect, () => {
				Scenes.BuildCamera();
				Floor();
				var room = new GameObject("PlayerSelectRoom");
				room.SetActive(false);
				var manager = room.AddComponent<PlayerSelectRoomManager>();
				manager.warpInPositions = new Transform[4];
				for (int i = 0; i < 4; i++) {
					manager.warpInPositions[i] = Scenes.Child(room, "WarpIn" + i).transform;
					manager.warpInPositions[i].position = new Vector3(-0.3f + 0.2f * i, 0, 0);
				}
				manager.titleScreenWarp = Door("TitleDoor", new Vector3(-1f, 0, 0));
				manager.startGameWarp = Door("StartDoor", new Vector3(-0.3f, 0, 0));
				room.SetActive(true);
			});
		}

		/// <summary>
		/// Players who joined with their own pads (as in the Player Select room).
		/// </summary>
		public static List<HostInputDevice> Join(int count)
		{
			AppManager.Players.ClearPlayers();
			var pads = new List<HostInputDevice>();
			for (int i = 0; i < count; i++) {
				var pad = Pad();
				AppManager.Players.AddPlayer(new InputSource(pad) { useKeyboard = false });
				pads.Add(pad);
			}
			return pads;
		}

		/// <summary>
		/// The player dashes, which fires a shot each way; gives the first shot of the dash.
		/// </summary>
		public static JetshotScript Shoot(HostInputDevice pad)
		{
			var before = Object.FindObjectsOfType<JetshotScript>();
			pad.Press(InputControlType.Action3);
			EngineHost.Step(2);
			pad.Release(InputControlType.Action3);
			return Object.FindObjectsOfType<JetshotScript>().First(s => !before.Contains(s));
		}

		/// <summary>
		/// A platform that shows a player's score: its sprite, warp point and label.
		/// </summary>
		public static PvPWarpPlatform Platform(GameObject parent, int index, float x)
		{
			var go = Scenes.Child(parent, "Platform" + index);
			go.transform.position = new Vector3(x, 0, 0);
			go.AddComponent<tk2dSlicedSprite>();
			Scenes.Child(go, "Score").AddComponent<TextMeshPro>();
			var platform = go.AddComponent<PvPWarpPlatform>();
			platform.bgSprite = go.GetComponent<tk2dSlicedSprite>();
			platform.warpPos = Scenes.Child(go, "WarpPos").transform;
			platform.warpPos.localPosition = new Vector3(0, 0.05f, 0);
			return platform;
		}

		public static List<PvPWarpPlatform> Platforms(GameObject parent)
		{
			return Enumerable.Range(0, 4).Select(i => Platform(parent, i, -0.6f + 0.4f * i)).ToList();
		}

		/// <summary>
		/// A block that is shot (or flipped) to press it.
		/// </summary>
		public static BlockButtonScript Block(GameObject parent, string name)
		{
			var go = Scenes.Child(parent, name);
			go.AddComponent<BoxCollider2D>().isTrigger = true;
			go.AddComponent<ColliderDispatcher>();
			var block = go.AddComponent<BlockButtonScript>();
			block.UpSprite = Scenes.Child(go, "Up").AddComponent<tk2dSprite>();
			block.DownSprite = Scenes.Child(go, "Down").AddComponent<tk2dSprite>();
			return block;
		}

		public static PvPModeSelector Selector(GameObject parent, string name)
		{
			var go = Scenes.Child(parent, name);
			var selector = go.AddComponent<PvPModeSelector>();
			selector.modeLabel = Scenes.Child(go, "Label").AddComponent<TextMeshPro>();
			selector.nextButton = Block(go, "Next");
			selector.prevButton = Block(go, "Prev");
			return selector;
		}

		/// <summary>
		/// The versus lobby: the camera, platforms, the mode and map selectors and the start door.
		/// </summary>
		public static void RegisterLobby()
		{
			EngineHost.RegisterScene(LevelNames.PvPLobby, () => {
				Scenes.BuildCamera();
				Floor();
				var root = new GameObject("Lobby");
				root.SetActive(false);
				var lobby = root.AddComponent<PvPLobbyManager>();
				lobby.warpPlatforms = Platforms(root);
				lobby.gameSelector = Selector(root, "Modes");
				lobby.mapSelector = Selector(root, "Maps");
				lobby.startDoor = Door("StartDoor", new Vector3(1.5f, 0, 0));
				root.SetActive(true);
			});
		}

		/// <summary>
		/// The versus HUD: a border, rank and score (with its icon) per player, the clock, the
		/// points target and the countdown, whose clip counts 3, 2, 1 at a frame a second and
		/// marks "go" with event 4.
		/// </summary>
		static void BuildGameGui(GuiManager gui)
		{
			var hud = Scenes.AddScreen<NGUI_PvPGameGui>(gui);
			var go = hud.gameObject;
			var borders = new UISprite[4];
			var ranks = new TextMeshPro[4];
			var scores = new TextMeshPro[4];
			for (int i = 0; i < 4; i++) {
				borders[i] = Scenes.Child(go, "Border" + i).AddComponent<UISprite>();
				ranks[i] = Scenes.Child(borders[i].gameObject, "Rank").AddComponent<TextMeshPro>();
				scores[i] = Scenes.Child(borders[i].gameObject, "Score").AddComponent<TextMeshPro>();
				Scenes.Child(scores[i].gameObject, "Icon").AddComponent<tk2dSprite>();
			}
			hud.player1Border = borders[0]; hud.player1Rank = ranks[0]; hud.player1Score = scores[0];
			hud.player2Border = borders[1]; hud.player2Rank = ranks[1]; hud.player2Score = scores[1];
			hud.player3Border = borders[2]; hud.player3Rank = ranks[2]; hud.player3Score = scores[2];
			hud.player4Border = borders[3]; hud.player4Rank = ranks[3]; hud.player4Score = scores[3];
			hud.gameClock = Scenes.Child(go, "Clock");
			hud.gameClockText = Scenes.Child(hud.gameClock, "Text").AddComponent<TextMeshPro>();
			hud.pointsTarget = Scenes.Child(go, "Target");
			hud.pointsTargetIcon = Scenes.Child(hud.pointsTarget, "Icon").AddComponent<tk2dSprite>();
			hud.pointsTargetText = Scenes.Child(hud.pointsTarget, "Text").AddComponent<TextMeshPro>();

			var countdown = Scenes.Child(go, "Countdown");
			var anim = Scenes.Child(countdown, "Anim");
			anim.AddComponent<tk2dSprite>();
			var animator = anim.AddComponent<tk2dSpriteAnimator>();
			animator.Library = EngineHost.Prefab("CountdownAnimation").AddComponent<tk2dSpriteAnimation>();
			var clip = new tk2dSpriteAnimationClip { name = "Countdown", fps = 1f, wrapMode = tk2dSpriteAnimationClip.WrapMode.Once };
			clip.frames = new tk2dSpriteAnimationFrame[5];
			for (int i = 0; i < 5; i++) {
				clip.frames[i] = new tk2dSpriteAnimationFrame { triggerEvent = i < 4, eventInt = i + 1 };
			}
			animator.Library.clips = new[] { clip };
			countdown.AddComponent<NGUI_PvPCountdown>();
		}

		/// <summary>
		/// A Rex shown on a screen, made from the Rex prefab.
		/// </summary>
		static PlayerScript ScreenRex(GameObject screen, string name)
		{
			var rex = (Transform)Object.Instantiate(AppManager.Players.RexPrefab);
			rex.name = name;
			rex.SetParent(screen.transform);
			return rex.GetComponent<PlayerScript>();
		}

		/// <summary>
		/// The round-over screen: the round winner's Rex and name, the round, and a row template
		/// with five stars.
		/// </summary>
		static void BuildRoundOver(GuiManager gui)
		{
			var screen = Scenes.AddScreen<NGUI_PvPRoundOver>(gui);
			var go = screen.gameObject;
			screen.winningRex = ScreenRex(go, "WinningRex");
			screen.winningName = Scenes.Child(go, "WinnerName").AddComponent<TextMeshPro>();
			screen.roundText = Scenes.Child(go, "Round").AddComponent<TextMeshPro>();
			var row = Scenes.Child(go, "Row");
			var renderer = row.AddComponent<NGUI_PvPRoundOver_ScoreRenderer>();
			renderer.stars = Enumerable.Range(0, 5).Select(i => Scenes.Child(row, "Star" + i).AddComponent<tk2dSprite>()).ToList();
			renderer.nameText = Scenes.Child(row, "Name").AddComponent<TextMeshPro>();
			var head = Scenes.Child(row, "Head");
			head.AddComponent<Renderer>();
			renderer.rexHead = head.AddComponent<tk2dSprite>();
			renderer.firstPlaceIcon = Scenes.Child(row, "FirstPlace");
			screen.scoreRendererTemplate = renderer;
		}

		/// <summary>
		/// The game-over screen: the four Rexes, buttons, spotlight, logo and particles.
		/// </summary>
		static void BuildGameOver(GuiManager gui)
		{
			var screen = Scenes.AddScreen<NGUI_PvPGameOver>(gui);
			var go = screen.gameObject;
			screen.rex1st = ScreenRex(go, "Rex1st");
			screen.rex2nd = ScreenRex(go, "Rex2nd");
			screen.rex3rd = ScreenRex(go, "Rex3rd");
			screen.rex4th = ScreenRex(go, "Rex4th");
			screen.quitButton = Scenes.Child(go, "Quit");
			screen.modeSelectButton = Scenes.Child(go, "ModeSelect");
			screen.spotlight = Scenes.Child(go, "Spotlight").transform;
			screen.winnerLogo = Scenes.Child(go, "WinnerLogo").transform;
			screen.particles = Scenes.Child(go, "Particles").transform;
		}

		/// <summary>
		/// A versus arena: the camera, a floor, the PvPGameManager with the four players' platforms,
		/// and the mode's objects.
		/// </summary>
		public static void RegisterArena(string scene, System.Action<GameObject> addMode)
		{
			EngineHost.RegisterScene(scene, () => {
				Scenes.BuildCamera();
				Floor();
				var root = new GameObject("Arena");
				var manager = root.AddComponent<PvPGameManager>();
				manager.spawnPoints = Platforms(root);
				var mode = new GameObject("Mode");
				mode.SetActive(false);
				addMode(mode);
				mode.SetActive(true);
			});
		}

		/// <summary>
		/// Runs the arena's start: fade, warp-ins and the countdown.
		/// </summary>
		public static PvPGameManager StartArena(string scene)
		{
			PvPGameManager.selectedMap = scene;
			Application.LoadLevel(scene);
			EngineHost.Run(6f);
			return PvPGameManager.instance;
		}

		/// <summary>
		/// A short push on the stick: the player leaves the stasis of the warp-in.
		/// </summary>
		public static void Wake(HostInputDevice pad)
		{
			pad.Press(InputControlType.LeftStickX, 1f);
			EngineHost.Step(3);
			pad.Release(InputControlType.LeftStickX);
			EngineHost.Step();
		}

		/// <summary>
		/// The shot touches the player.
		/// </summary>
		public static void Hit(Component hitter, PlayerScript player)
		{
			EngineHost.TriggerEnter(hitter.GetComponent<Collider2D>(), player.bodyColliders.GetComponent<Collider2D>());
		}

		/// <summary>
		/// Spikes: a hazard that kills on touch.
		/// </summary>
		public static Collider2D Spikes()
		{
			var spikes = new GameObject("Spikes");
			spikes.tag = GameTags.KillPlayer;
			var collider = spikes.AddComponent<BoxCollider2D>();
			collider.isTrigger = true;
			return collider;
		}

		/// <summary>
		/// Get The Cookie's objects: the manager with its counter and drop templates, the pig (its
		/// warning radius and its mouth) and cookies at the given spots.
		/// </summary>
		public static void CookieMode(GameObject mode, int targetScore, params Vector3[] cookies)
		{
			var counter = Scenes.Child(mode, "CookieCounter");
			Scenes.Child(counter, "Label").AddComponent<TextMeshPro>();
			var drop = Scenes.Child(mode, "CookieDrop");
			drop.AddComponent<BoxCollider2D>().isTrigger = true;
			drop.AddComponent<ColliderDispatcher>();
			var dropScript = drop.AddComponent<PvPCookieDropScript>();
			dropScript.label = Scenes.Child(drop, "Label").AddComponent<TextMeshPro>();
			foreach (var pos in cookies) {
				var cookie = Scenes.Child(mode, "Cookie");
				cookie.transform.position = pos;
				cookie.AddComponent<Renderer>();
				var script = cookie.AddComponent<CookieCoinScript>();
				script.coinSprite = cookie.AddComponent<tk2dSprite>();
				var sparkle = Scenes.Child(cookie, "Sparkle");
				sparkle.AddComponent<Renderer>();
				script.sparkle = sparkle.AddComponent<tk2dSpriteAnimator>();
			}
			var pig = Scenes.Child(mode, "Pig");
			pig.transform.position = new Vector3(1f, 0.1f, 0);
			pig.AddComponent<CircleCollider2D>().radius = 0.5f;
			pig.AddComponent<BoxCollider2D>().isTrigger = true;
			pig.AddComponent<ColliderDispatcher>();
			pig.AddComponent<tk2dSprite>();
			pig.AddComponent<tk2dSpriteAnimator>();
			pig.AddComponent<PvPCookiePigScript>();
			var manager = mode.AddComponent<PvP_GetTheCookieManager>();
			manager.cookieCounter = counter.AddComponent<PvPCookieCounterGui>();
			manager.cookieDrop = dropScript;
			manager.targetScore = targetScore;
		}

		/// <summary>
		/// A Territories block at pos with its region around it (the region's box is size wide).
		/// </summary>
		public static PvPTerritoriesBlockScript TerritoryBlock(GameObject parent, Vector3 pos, float size)
		{
			var go = Scenes.Child(parent, "Block");
			go.AddComponent<BoxCollider2D>().isTrigger = true;
			go.AddComponent<ColliderDispatcher>();
			var block = go.AddComponent<PvPTerritoriesBlockScript>();
			block.territoryMode = true;
			block.regionSprite = Scenes.Child(go, "Region").AddComponent<tk2dSprite>();
			var bounds = Scenes.Child(go, "RegionBounds").AddComponent<BoxCollider2D>();
			bounds.isTrigger = true;
			bounds.size = new Vector2(size, size);
			block.regionBounds = bounds;
			block.lightSprite = Scenes.Child(go, "Light").AddComponent<tk2dSprite>();
			block.glowSprite = Scenes.Child(go, "Glow").AddComponent<tk2dSprite>();
			go.transform.position = pos;
			return block;
		}

		/// <summary>
		/// Space Ball's objects: the manager, a net (its scoring trigger) above the ball.
		/// </summary>
		public static void SpaceBallMode(GameObject mode)
		{
			var net = Scenes.Child(mode, "Net");
			var score = Scenes.Child(net, "Score");
			score.AddComponent<BoxCollider2D>().isTrigger = true;
			var netScript = net.AddComponent<SpaceNetScript>();
			netScript.scoreCollider = score.AddComponent<ColliderDispatcher>();
			net.transform.position = new Vector3(1f, 0.6f, 0);

			var ball = Scenes.Child(mode, "Ball");
			ball.tag = GameTags.SpaceBall;
			ball.AddComponent<Rigidbody2D>().gravityScale = 0f;
			ball.AddComponent<CircleCollider2D>();
			ball.AddComponent<ColliderDispatcher>();
			Scenes.Child(ball, "Sprite").AddComponent<tk2dSprite>();
			ball.AddComponent<SpaceBallScript>().pvpMode = true;
			ball.transform.position = new Vector3(1f, 0.3f, 0);

			mode.AddComponent<PvP_SpaceBallManager>().nets = new List<SpaceNetScript> { netScript };
		}

		/// <summary>
		/// A row of ground tiles under y = 0.
		/// </summary>
		public static void Floor()
		{
			var tiles = Scenes.BuildTileMap();
			Scenes.FillGround(tiles, -3f, 3f, 0f);
		}

		/// <summary>
		/// A warp door: trigger collider, label and the active, normal and locked sprites.
		/// </summary>
		public static WarpDoorScript Door(string name, Vector3 pos)
		{
			var door = new GameObject(name);
			door.SetActive(false);
			door.transform.position = pos;
			door.AddComponent<BoxCollider2D>().isTrigger = true;
			door.AddComponent<ColliderDispatcher>();
			Scenes.Child(door, "Label").AddComponent<TextMeshPro>();
			var script = door.AddComponent<WarpDoorScript>();
			script.activeDoor = Scenes.Child(door, "Active").AddComponent<tk2dSprite>();
			script.normalDoor = Scenes.Child(door, "Normal").AddComponent<tk2dSprite>();
			script.lockedDoor = Scenes.Child(door, "Locked").AddComponent<tk2dSprite>();
			door.SetActive(true);
			return script;
		}
	}
}
