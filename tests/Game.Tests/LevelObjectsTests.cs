/*
 * Drives level scenes through an engine host to check how level objects react when Rex or coop
 * players meet them. Each test builds its objects in the build callback of Level.Play and can
 * change app state in a second callback before the level loads. It then steps simulated time and
 * feeds trigger enters, key presses or pad presses, and asserts on game state, HUD text and the
 * save file. The static Level class holds the shared setup. Play loads the scene and waits for
 * stasis, LeaveStasis starts the clock, Touch fires an enter and an exit, and the builders
 * assemble each object from its child parts.
 */
using System;
using System.Collections.Generic;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using InControl;
using Seltemex.Libs;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// G7-G13: the objects a level holds (checkpoints, warp doors, camera, HUD, coins, treasure
	/// boxes, rings, star doors, stars) as Rex meets them in a level.
	/// </summary>
	public class LevelObjectsTests : GameTest
	{
		/// <summary>
		/// Checkpoints sit at x=1 and x=2 and spikes at x=3. After a then b are touched, only b
		/// should be open. A death on the spikes should bring Rex back at b's x (2) and at b's
		/// height plus GameManager's warpInOffset.y.
		/// </summary>
		[Fact]
		public void G7_NewestCheckpointOpensAndRexRespawnsThere()
		{
			// The locals start null and are filled inside the build callback, which runs while
			// Play loads the scene.
			CheckpointPlatformScript a = null, b = null;
			Collider2D spikes = null;
			Level.Play(Level.Timed, () => {
				a = Level.Checkpoint(new Vector3(1, 0, 0));
				b = Level.Checkpoint(new Vector3(2, 0, 0));
				spikes = Level.Spikes(new Vector3(3, 0, 0));
			});
			Level.LeaveStasis();
			Level.Touch(a);
			// The single step gives a's touch a frame of its own before b is touched. The 1 s run
			// then lets both checkpoints settle before their state is read.
			EngineHost.Step();
			Level.Touch(b);
			EngineHost.Run(1f);
			Assert.True(b.IsOpen);
			Assert.False(a.IsOpen);

			// Only an enter is fired: the spikes carry the KillPlayer tag, and the test expects
			// the death to happen at once.
			EngineHost.TriggerEnter(spikes, Level.Body);
			Assert.False(Level.Rex.model.IsAlive);
			// WaitForStasis steps through the respawn until Rex stands in stasis again.
			Level.WaitForStasis();
			Assert.Equal(2f, Level.Rex.Pos.x, 2);
			Assert.Equal(b.Pos.y + GameManager.instance.warpInOffset.y, Level.Rex.Pos.y, 2);
		}

		/// <summary>
		/// The exit door at x=4 has no target, so it is locked. The entry at x=1 targets the exit's
		/// transform. The second callback selects coop and joins three pads before the level loads.
		/// </summary>
		[Fact]
		public void G7_WarpDoorMovesCoopPlayersToSeparateSpotsAtItsExit()
		{
			InLevelWarpDoorScript entry = null, exit = null;
			List<HostInputDevice> pads = null;
			Level.Play(Level.Timed, () => {
				exit = Level.WarpDoor(new Vector3(4, 0, 0), null);
				entry = Level.WarpDoor(new Vector3(1, 0, 0), exit.transform);
			}, () => {
				Scenes.ChooseOnMainMenu(menu => menu.coopButton);
				pads = Level.Join(3);
			});
			var players = AppManager.Players.instances;
			Assert.Equal(3, players.Count);
			// WarpDoorScript and the trigger live on the entry's Door child, so the collider is
			// taken from that child, not from the root.
			EngineHost.TriggerEnter(entry.GetComponentInChildren<WarpDoorScript>().GetComponent<Collider2D>(), Level.Body);
			// Pad 0 holds up for two steps to use the door, then lets go. The 1.5 s run leaves
			// time for every player to arrive.
			pads[0].Press(InputControlType.DPadUp);
			EngineHost.Step(2);
			pads[0].ReleaseAll();
			EngineHost.Run(1.5f);

			// Each position is rounded to two decimals before going into the set, so three entries
			// mean no two players share a spot within 0.01. Each x must also lie within 0.2 of the
			// exit at 4.
			var spots = new HashSet<Vector2>();
			foreach (PlayerScript p in players) {
				Assert.InRange(p.Pos.x, 3.8f, 4.2f);
				spots.Add(new Vector2((float)Math.Round(p.Pos.x, 2), (float)Math.Round(p.Pos.y, 2)));
			}
			Assert.Equal(3, spots.Count);
			// The marker moves to the exit, and the saved checkpoint equals the exit's warp-in
			// spot, 0.02 above its door.
			Assert.True(exit.checkpointActiveSprite.gameObject.activeSelf);
			Assert.False(entry.checkpointActiveSprite.gameObject.activeSelf);
			Assert.Equal(exit.warpInPos.position, GameManager.instance.checkpointPos);
		}

		/// <summary>
		/// The level's data, looked up by scene file name, is set to scroll right at speed 1 before
		/// loading. The exit at x=0.8 marks where the camera should stop.
		/// </summary>
		[Fact]
		public void G8_AutoScrollRunsToTheExitAndItsTrailingEdgeKills()
		{
			CameraScript camera = null;
			Level.Play(Level.Timed, () => {
				// The camera already exists when the build callback runs, so it can be found
				// there.
				camera = UnityEngine.Object.FindObjectOfType<CameraScript>();
				Level.Exit(new Vector3(0.8f, 0, 0));
			}, () => {
				var level = AppManager.GameLevels.GetLevelByScene(Level.Timed + ".unity");
				level.cameraMode = CameraMode.ScrollRight;
				level.cameraScrollSpeed = 1;
			});
			// The level's camera is the one AppManager uses, and it starts centred on Rex.
			Assert.Same(camera, AppManager.Camera);
			Assert.Equal(Level.Rex.Pos.x, camera.transform.position.x, 2);
			Level.LeaveStasis();
			// Half a second's wait, then 0.2 units/s times 2 while Rex is near the middle.
			EngineHost.Run(1f);
			// Sampling after the first second puts the start delay behind, so only the steady
			// scroll of the next second is measured.
			float x = camera.transform.position.x;
			EngineHost.Run(1f);
			Assert.Equal(0.4f, camera.transform.position.x - x, 2);
			// After three more seconds the camera sits at the exit's 0.8 to three places, and Rex
			// is still alive, so the scroll stopped there.
			EngineHost.Run(3f);
			Assert.Equal(0.8f, camera.transform.position.x, 3);
			Assert.True(Level.Rex.model.IsAlive);

			// Rex walks back into the edge behind the camera.
			var edge = camera.GetComponentInChildren<CameraEdgeBlockersScript>().leftEdge.GetComponent<Collider2D>();
			// The edge is expected to kill through the KillPlayer tag.
			Assert.Equal(GameTags.KillPlayer, edge.tag);
			EngineHost.Press(KeyCode.LeftArrow);
			// Up to 600 steps pass while Rex's body and the edge do not overlap on x. The loop
			// stops at the first overlap, and the trigger enter is then fired by hand.
			for (int i = 0; i < 600 && (edge.bounds.min.x > Level.Body.bounds.max.x || Level.Body.bounds.min.x > edge.bounds.max.x); i++) {
				EngineHost.Step();
			}
			EngineHost.TriggerEnter(edge, Level.Body);
			Assert.False(Level.Rex.model.IsAlive);
		}

		/// <summary>
		/// The bounds box is centred at x=0.3 with size 5x1, so it spans x from -2.2 to 2.8. Only
		/// layer0 moves, at speed 0.5.
		/// </summary>
		[Fact]
		public void G8_CameraFollowsRexInsideTheLevelBoundsAndTheBackgroundTrails()
		{
			CameraScript camera = null;
			CameraBgScript bg = null;
			Level.Play(Level.Timed, () => {
				camera = UnityEngine.Object.FindObjectOfType<CameraScript>();
				bg = Level.Background(new Vector3(0.3f, 0, 0), new Vector2(5, 1), 0.5f);
			});
			// The background is expected to bind itself to the scene's camera.
			Assert.Same(camera, bg.ActiveCamera);
			EngineHost.Press(KeyCode.RightArrow);
			EngineHost.Run(0.5f);
			// Half a second of walking right leaves the camera still centred on Rex.
			Assert.Equal(Level.Rex.Pos.x, camera.transform.position.x, 2);
			// The view is 4.27 wide: its centre stops 2.13 inside the right bound at 2.8.
			EngineHost.Run(3f);
			// Rex is past x=2, but the camera is held at 2.8 - 4.27 / 2 ≈ 0.665 and at y 0. The
			// layer's x is half the camera's x, matching its speed of 0.5.
			Assert.True(Level.Rex.Pos.x > 2);
			Assert.Equal(2.8f - camera.width * 0.5f, camera.transform.position.x, 2);
			Assert.Equal(0f, camera.transform.position.y, 2);
			Assert.Equal(camera.transform.position.x * 0.5f, bg.layer0.target.position.x, 2);
		}

		/// <summary>
		/// The bonus warp at x=1 leads to a room whose prefab scrolls right. Two pads are joined in
		/// coop before the level loads.
		/// </summary>
		[Fact]
		public void G8_CoopEdgesBlockAgainAfterAScrollingBonusRoom()
		{
			BonusWarpScript warp = null;
			List<HostInputDevice> pads = null;
			Level.Play(Level.Timed, () => {
				warp = FinishScenes.AddBonusWarp(new Vector3(1, 0, 0));
				warp.bonusRoomPrefab.GetComponent<BonusRoomManager>().cameraMode = CameraMode.ScrollRight;
			}, () => {
				Scenes.ChooseOnMainMenu(menu => menu.coopButton);
				pads = Level.Join(2);
			});
			// The edge is read before entering the room, so the same object is checked after the
			// return.
			var edge = AppManager.Camera.GetComponentInChildren<CameraEdgeBlockersScript>().leftEdge;
			Versus.Wake(pads[0]);
			Level.Touch(warp.GetComponentInChildren<ColliderDispatcher>());
			EngineHost.Run(3f);
			Versus.Wake(pads[0]);
			// While the scrolling room is active, the left edge carries the KillPlayer tag.
			Assert.Equal(GameTags.KillPlayer, edge.tag);

			// Rex leaves through the room's warp-out platform. After 3 s no bonus room should be
			// active, the edge should be active, and touching it must not turn Rex into a zombie.
			var room = UnityEngine.Object.FindObjectOfType<BonusRoomManager>();
			Level.Touch(room.warpOutPlatform.GetComponentInChildren<ColliderDispatcher>());
			EngineHost.Run(3f);
			Versus.Wake(pads[0]);
			Assert.Null(GameManager.instance.activeBonusRoom);
			Assert.True(edge.gameObject.activeSelf);
			EngineHost.TriggerEnter(edge.GetComponent<Collider2D>(), Level.Body);
			Assert.False(Level.Rex.model.IsZombie);
		}

		/// <summary>
		/// A 1920x1080 screen is set before BuildApp. Only the first scene is built, with no level
		/// loaded, so the camera has nothing to follow.
		/// </summary>
		[Fact]
		public void G8_SmoothCameraWaitsWithoutATargetAndThePixelCameraFitsWholeArtPixels()
		{
			EngineHost.ScreenWidth = 1920;
			EngineHost.ScreenHeight = 1080;
			// The first scene's camera has no player to follow.
			Scenes.BuildApp();
			var go = new GameObject("SmoothCamera");
			go.AddComponent<Camera>();
			go.AddComponent<SmoothCameraScript>();
			var pixel = go.AddComponent<PixelCameraScript>();
			// Capture returns the log text written during three steps. The steps must pass without
			// any line containing "Error", and the follow target must stay null.
			string log = GalaxyScene.Capture(() => EngineHost.Step(3));
			Assert.Null(AppManager.Camera.FollowTarget);
			// The expected orthographic size, 540 / 7 / 100, is about 0.771429, checked to five
			// places.
			Assert.DoesNotContain("Error", log);
			// Scale 7 at 1080 lines: 540 / 7 art pixels of 0.01 units above the centre.
			Assert.Equal(540f / 7 / 100, pixel.Camera.orthographicSize, 5);
		}

		/// <summary>
		/// Five rings stand at x=1 to 5. Two of them are touched, so the HUD should read "2/5", and
		/// the clock should advance 3 s over a 3 s run.
		/// </summary>
		[Fact]
		public void G9_HudShowsRingsAndThePausedClockStands()
		{
			var rings = new List<RingControlScript>();
			Level.Play(Level.Timed, () => {
				for (int i = 0; i < 5; i++) {
					rings.Add(Level.Ring(new Vector3(1 + i, 0.5f, 0)));
				}
			});
			Level.LeaveStasis();
			Level.Touch(rings[0]);
			Level.Touch(rings[3]);
			float start = GameManager.ClockTime;
			EngineHost.Run(3f);
			var hud = GameManager.instance.gameGui;
			Assert.Equal("2/5", hud.scoreText.text);
			Assert.Equal(3f, GameManager.ClockTime - start, 2);

			// Escape is held for one step to open the mission pause screen.
			EngineHost.Press(KeyCode.Escape);
			EngineHost.Step();
			EngineHost.ReleaseAll();
			Assert.IsType<NGUI_MissionPause>(AppManager.Gui.ActiveGui);
			// While paused, both the clock and its HUD text must stay exactly as they were, with
			// no tolerance.
			float clock = GameManager.ClockTime;
			string shown = hud.timeText.text;
			EngineHost.Run(3f);
			Assert.Equal(clock, GameManager.ClockTime);
			Assert.Equal(shown, hud.timeText.text);
		}

		/// <summary>
		/// Before loading, a RageQuitRex game is started on Easy and NumLives is set to 1. The
		/// lives display is hung on the HUD during the build.
		/// </summary>
		[Fact]
		public void G9_RageQuitHudLightsOneIconPerLifeAndCheckpointsAreGone()
		{
			RexLivesGui lives = null;
			CheckpointPlatformScript checkpoint = null;
			Level.Play(Level.Timed, () => {
				lives = Level.LivesGui();
				checkpoint = Level.Checkpoint(new Vector3(1, 0, 0));
			}, () => {
				AppManager.SaveData.NewGame(GameModes.RageQuitRex, 0, GameDifficulty.Easy);
				AppManager.CurrentSave.NumLives = 1;
			});
			// An icon's text shows while its life is gone.
			Assert.False(lives.life1.GetComponentInChildren<TextMeshPro>(true).gameObject.activeSelf);
			// With NumLives at 1, the first two icons keep their text hidden and the third shows
			// it.
			Assert.False(lives.life2.GetComponentInChildren<TextMeshPro>(true).gameObject.activeSelf);
			Assert.True(lives.life3.GetComponentInChildren<TextMeshPro>(true).gameObject.activeSelf);
			// This uses Unity's object-to-bool conversion: the checkpoint must have been
			// destroyed, because checkpoints are gone in this mode.
			Assert.False(checkpoint);
		}

		[Fact]
		public void G10_AllCoinsInOneJumpPayTheAllCoinsBonusOnce()
		{
			Level.Play(Level.Timed, () => {
				// Above Rex's start, out of his reach until he jumps.
				Level.Coin(new Vector3(0, 0.32f, 0));
				Level.Coin(new Vector3(-0.1f, 0.34f, 0));
				Level.Coin(new Vector3(0.1f, 0.34f, 0));
			});
			var save = AppManager.CurrentSave;
			int coins = save.NumCoins;
			// All three coins register with CoinManager when the level loads.
			Assert.Equal(3, CoinManager.activeCoins.Count);

			// Z is held for 0.25 s and the coins are checked 0.1 s after release.
			EngineHost.Press(KeyCode.Z);
			EngineHost.Run(0.25f);
			EngineHost.ReleaseAll();
			EngineHost.Run(0.1f);
			Assert.Equal(coins + 3, save.NumCoins);
			// The combo count reaches 3, and the save marks every coin of this level as collected.
			Assert.Equal(3, Level.Rex.model.bonusCoinCount);
			Assert.True(save.IsAllCoinsCollected(GameManager.instance.LevelData));
			// After the three coins exactly two floaties are expected, one of them carrying the
			// "+100" text with its size markup.
			var floaties = new List<string>();
			foreach (var f in UnityEngine.Object.FindObjectsOfType<FloatyScript>()) {
				floaties.Add(f.GetComponentInChildren<TextMeshPro>().text);
			}
			Assert.Equal(2, floaties.Count);
			Assert.Contains("<size=+0>+100</size>", floaties);

			// The combo ends 3 s after the last coin.
			EngineHost.Run(2.5f);
			// The coins were all taken within the first 0.35 s. The check 2.5 s later therefore
			// falls inside the 3 s window, and the one 1 s after that falls outside it.
			Assert.Equal(3, Level.Rex.model.bonusCoinCount);
			EngineHost.Run(1f);
			Assert.Equal(0, Level.Rex.model.bonusCoinCount);
		}

		[Fact]
		public void G11_OpenedTreasureBoxIsSavedAndStaysHidden()
		{
			RexCollectible box = null;
			Level.Play(Level.Timed, () => {
				box = Level.TreasureBox(new Vector3(1, 0.2f, 0), CollectibleType.TopHat);
			});
			Scenes.AddScreen<NGUI_ItemFound>(AppManager.Gui);
			Level.LeaveStasis();
			// The touch goes to the box's Trigger child. Half a second later the found screen is
			// up and the item shows, and the clock stays frozen for the next second.
			Level.Touch(box.GetComponentInChildren<ColliderDispatcher>());
			EngineHost.Run(0.5f);
			Assert.IsType<NGUI_ItemFound>(AppManager.Gui.ActiveGui);
			Assert.True(box.item.gameObject.activeSelf);
			float clock = GameManager.ClockTime;
			EngineHost.Run(1f);
			Assert.Equal(clock, GameManager.ClockTime);

			// After 4 more seconds the game screen is back, the clock runs again and the box is
			// hidden.
			EngineHost.Run(4f);
			Assert.True(GameManager.ClockTime > clock);
			Assert.Equal(GuiScreen.Game, AppManager.Gui.currentScreen);
			Assert.False(box.gameObject.activeSelf);

			// R is held for one step, then stasis is awaited. The box sprite must stay hidden and
			// the trigger's dispatcher must stay disabled.
			EngineHost.Press(KeyCode.R);
			EngineHost.Step();
			EngineHost.ReleaseAll();
			Level.WaitForStasis();
			Assert.False(box.box.gameObject.activeSelf);
			Assert.False(box.GetComponentInChildren<ColliderDispatcher>().enabled);

			// On disk too.
			SaveFileManager.Init(Application.persistentDataPath + "/" + AppManager.SaveFileName);
			SaveFileManager.Load();
			Assert.True(AppManager.CurrentSave.IsItemCollected(CollectibleType.TopHat));
		}

		[Fact]
		public void G11_JukeboxHitPlaysATrackAndSavesIt()
		{
			ColliderDispatcher jukebox = null;
			Level.Play(Level.Timed, () => {
				jukebox = Level.Jukebox(new Vector3(1, 0.2f, 0));
			});
			// Rex flips into it.
			EngineHost.Press(KeyCode.V);
			EngineHost.Step(2);
			EngineHost.ReleaseAll();
			Assert.Equal(PlayerStateType.Flip, Level.Rex.model.CurrentState);
			EngineHost.TriggerEnter(jukebox.GetComponent<Collider2D>(), Level.Rex.flipColliders.GetComponent<Collider2D>());
			// The saved track must be between 1 and the last index, and it must be the one
			// playing.
			int track = AppManager.CurrentSave.JukeboxTrack;
			Assert.InRange(track, 1, Sounds.musicTracks.Length - 1);
			Assert.Equal(Sounds.musicTracks[track], Sounds.CurrentMusic);

			// Reloading from disk checks that the chosen track was saved.
			SaveFileManager.Init(Application.persistentDataPath + "/" + AppManager.SaveFileName);
			SaveFileManager.Load();
			Assert.Equal(track, AppManager.CurrentSave.JukeboxTrack);
		}

		[Fact]
		public void G12_StarDoorOpensOnceEveryRingIsPassed()
		{
			var rings = new List<RingControlScript>();
			StarDoorScript door = null;
			Level.Play(Level.Timed, () => {
				for (int i = 0; i < 3; i++) {
					rings.Add(Level.Ring(new Vector3(1 + i, 0.5f, 0)));
				}
				door = Level.StarDoor(new Vector3(5, 0, 0));
			});
			var sign = door.GetComponentInChildren<tk2dTextMesh>(true);
			Level.LeaveStasis();
			// After two of the three rings, the sign reads "1" and the door stays shut.
			Level.Touch(rings[0]);
			Level.Touch(rings[1]);
			EngineHost.Run(1f);
			Assert.Equal("1", sign.text);
			Assert.True(door.IsClosed);

			// The third ring opens the door, sets the sign to "0" and disables the blocking
			// collider.
			Level.Touch(rings[2]);
			EngineHost.Run(1f);
			Assert.False(door.IsClosed);
			Assert.Equal("0", sign.text);
			Assert.False(door.GetComponentInChildren<BoxCollider2D>().enabled);
		}

		[Fact]
		public void G12_CoopRingNeedsAPassFromEachPlayerAndIgnoresQuickRepeats()
		{
			RingControlScript ring = null;
			List<HostInputDevice> pads = null;
			Level.Play(Level.Timed, () => {
				ring = Level.Ring(new Vector3(1, 0.5f, 0));
			}, () => {
				Scenes.ChooseOnMainMenu(menu => menu.coopButton);
				pads = Level.Join(2);
			});
			foreach (var pad in pads) {
				pad.Press(InputControlType.DPadRight);
			}
			EngineHost.Step(2);
			foreach (var pad in pads) {
				pad.ReleaseAll();
			}
			var players = AppManager.Players.instances;
			// Player 0 passes twice, half a second apart, and the count stays 0. Only player 1's
			// pass raises it to 1, and the HUD shows "1/1".
			Level.Touch(ring, players[0]);
			EngineHost.Run(0.5f);
			Level.Touch(ring, players[0]);
			EngineHost.Run(0.5f);
			Assert.Equal(0, ring.NumTimesCollected);

			Level.Touch(ring, players[1]);
			EngineHost.Run(0.5f);
			Assert.Equal(1, ring.NumTimesCollected);
			Assert.Equal("1/1", GameManager.instance.gameGui.scoreText.text);
		}

		[Fact]
		public void G12_WaitingRingReturnsOnceAnotherOfItsGroupIsPassed()
		{
			RingControlScript a = null, b = null;
			Level.Play(Level.Timed, () => {
				a = Level.Ring(new Vector3(1, 0.5f, 0), 7, 1);
				b = Level.Ring(new Vector3(2, 0.5f, 0), 7, 1);
			});
			Level.LeaveStasis();
			// a is passed and then waits. A second touch while it waits must not count, so the
			// group total stays 1.
			Level.Touch(a);
			EngineHost.Run(1.5f);
			Assert.True(a.IsWaitingForRespawn);
			Level.Touch(a);
			Assert.Equal(1, GameManager.NumRingsCollected(7));

			// Passing b brings a back and makes b wait. Passing a again completes it and brings b
			// back, and b's second pass gives "4/4".
			Level.Touch(b);
			EngineHost.Run(1.5f);
			Assert.False(a.IsWaitingForRespawn);
			Assert.True(b.IsWaitingForRespawn);
			Level.Touch(a);
			EngineHost.Run(1.5f);
			Assert.True(a.IsCollected);
			Assert.False(b.IsWaitingForRespawn);
			Level.Touch(b);
			EngineHost.Run(0.5f);
			Assert.Equal("4/4", GameManager.instance.gameGui.scoreText.text);
		}

		[Fact]
		public void G13_TakenStarComesBackAsGemAndTimeStarLocksPastTarget()
		{
			StarScript star = null;
			StarPlatformTimeScript timeStar = null;
			Level.Play(Level.Timed, () => {
				star = Level.Star(new Vector3(1, 0.3f, 0), StarType.normal);
				timeStar = Level.TimeStarPlatform(new Vector3(3, 0, 0));
			});
			var level = GameManager.instance.LevelData;
			Level.LeaveStasis();
			Level.Touch(star);
			Assert.True(AppManager.CurrentSave.IsStarCollected(level, StarType.normal));

			EngineHost.Press(KeyCode.R);
			EngineHost.Step();
			EngineHost.ReleaseAll();
			Level.WaitForStasis();
			Assert.True(star.GemMode);
			int coins = AppManager.CurrentSave.NumCoins;
			Level.LeaveStasis();
			Level.Touch(star);
			Assert.Equal(coins + 25, AppManager.CurrentSave.NumCoins);

			// Target 60 s.
			EngineHost.Run(59.5f - GameManager.ClockTime);
			Assert.False(timeStar.IsLocked);
			EngineHost.Run(1.5f);
			Assert.True(timeStar.IsLocked);
			Assert.True(timeStar.disabledState.gameObject.activeSelf);
			// Once locked, touching the time star must not save it.
			Level.Touch(timeStar.GetComponentInChildren<StarScript>());
			Assert.False(AppManager.CurrentSave.IsStarCollected(level, StarType.timeTrial));
		}

		[Fact]
		public void G13_NoDeathStarLocksOnADeathAndFreeStarsFlyToTheFinisher()
		{
			StarPlatformNoKillsScript noDeathStar = null;
			StarScript star = null;
			Collider2D spikes = null;
			ExitPlatformScript exit = null;
			Level.Play(Level.Timed, () => {
				noDeathStar = Level.NoDeathStarPlatform(new Vector3(2, 0, 0));
				star = Level.Star(new Vector3(1, 0.5f, 0), StarType.normal);
				spikes = Level.Spikes(new Vector3(3, 0, 0));
				exit = Level.Exit(new Vector3(0.5f, 0, 0));
			});
			Level.LeaveStasis();
			// One step after leaving stasis, the star is still unlocked, and one step after the
			// spike death it is locked.
			EngineHost.Step();
			Assert.False(noDeathStar.IsLocked);
			EngineHost.TriggerEnter(spikes, Level.Body);
			EngineHost.Step();
			Assert.True(noDeathStar.IsLocked);

			Level.WaitForStasis();
			Level.LeaveStasis();
			// Rex's position is taken right before the exit. 1.1 s after the finish the free star
			// must sit on that spot, while the locked star stays on its platform at (2, 0.2).
			Vector3 finish = Level.Rex.Pos;
			Level.Touch(exit.warpCollider);
			Assert.True(GameManager.instance.isGameFinished);
			EngineHost.Run(1.1f);
			Assert.Equal(0f, Vector3.Distance(finish, star.Pos), 3);
			Assert.Equal(new Vector3(2, 0.2f, 0), noDeathStar.GetComponentInChildren<StarScript>().Pos);
		}
	}

	/// <summary>
	/// A level scene (Scenes.RegisterLevel: ground, start platform, Rex, HUD, GameManager) with the
	/// objects of these jobs built as their prefabs would hold them.
	/// </summary>
	static class Level
	{
		/// <summary>
		/// Every test in this file plays this one level.
		/// </summary>
		public const string Timed = LevelNames.FlowRider;

		/// <summary>
		/// Rex reads GameManager.instance, so he and Body exist only once a level has loaded.
		/// </summary>
		public static PlayerScript Rex {
			get { return GameManager.instance.player1; }
		}

		/// <summary>
		/// Rex's body collider, tagged Player, that level objects touch.
		/// </summary>
		public static Collider2D Body {
			get { return Rex.bodyColliders.GetComponent<Collider2D>(); }
		}

		/// <summary>
		/// Boots the app, loads the level and waits until Rex stands in stasis on the start platform.
		/// </summary>
		public static void Play(string scene, Action build, Action beforeLoad = null)
		{
			// The build callback is handed to the registration and runs while the scene loads.
			// beforeLoad runs after BuildApp and before the load, so the modes, players or level
			// data it sets are in place when the level starts.
			Scenes.RegisterLevel(scene, Vector3.zero, build);
			Scenes.BuildApp();
			if (beforeLoad != null) {
				beforeLoad();
			}
			Application.LoadLevel(scene);
			WaitForStasis();
		}

		/// <summary>
		/// Steps until the (re)loaded level holds Rex in stasis after his warp-in.
		/// </summary>
		public static void WaitForStasis()
		{
			// At least one step always runs first. Then up to 600 more steps pass until a
			// GameManager exists and Rex is in stasis, and the assert fails the test if that never
			// happens. GameManager is checked before Rex because Rex is read through it.
			EngineHost.Step();
			for (int i = 0; i < 600 && !(GameManager.instance && Rex.model.IsInStasis); i++) {
				EngineHost.Step();
			}
			Assert.True(Rex.model.IsInStasis);
		}

		/// <summary>
		/// A push on the stick ends the stasis: the clock starts.
		/// </summary>
		public static void LeaveStasis()
		{
			// Right is held for two steps, which moves Rex slightly right as a side effect.
			EngineHost.Press(KeyCode.RightArrow);
			EngineHost.Step(2);
			EngineHost.ReleaseAll();
			Assert.False(Rex.model.IsInStasis);
		}

		/// <summary>
		/// Rex's body passes through the object's own collider.
		/// </summary>
		public static void Touch(Component target, PlayerScript player = null)
		{
			// With no player given, Rex's body is used. Enter and exit are fired with no step in
			// between, so the object must react within the enter itself.
			var body = (player ?? Rex).bodyColliders.GetComponent<Collider2D>();
			EngineHost.TriggerEnter(target.GetComponent<Collider2D>(), body);
			EngineHost.TriggerExit(target.GetComponent<Collider2D>(), body);
		}

		/// <summary>
		/// The ring prefab: its trigger, the two halves, sparkles and the centre trigger.
		/// </summary>
		public static RingControlScript Ring(Vector3 pos, int groupId = 0, int respawnCount = 0)
		{
			var go = new GameObject("Ring");
			// The root stays inactive while its parts are added and wired, so Unity runs the
			// components' Awake and OnEnable only after every field is set. Each builder below
			// follows this order.
			go.SetActive(false);
			go.transform.position = pos;
			// The root's trigger is the one Touch hits. The Center child has its own trigger and
			// dispatcher, wired as centerCollider.
			go.AddComponent<CircleCollider2D>().isTrigger = true;
			var ring = go.AddComponent<RingControlScript>();
			ring.groupId = groupId;
			ring.respawnCount = respawnCount;
			var top = Scenes.Child(go, "Top");
			top.AddComponent<Renderer>();
			ring.TopRing = top.AddComponent<tk2dClippedSprite>();
			var bottom = Scenes.Child(go, "Bottom");
			bottom.AddComponent<Renderer>();
			ring.BottomRing = bottom.AddComponent<tk2dSprite>();
			// The sparkle and the middle sparkles start hidden.
			ring.sparkle = Animated(go, "Sparkle");
			ring.sparkle.gameObject.SetActive(false);
			ring.middleSparkles = Scenes.Child(go, "MiddleSparkles");
			Animated(ring.middleSparkles, "Sparkle");
			ring.middleSparkles.SetActive(false);
			var center = Scenes.Child(go, "Center");
			center.AddComponent<CircleCollider2D>().isTrigger = true;
			Scenes.Child(center, "Particles").AddComponent<ParticleSystem>();
			ring.centerCollider = center.AddComponent<ColliderDispatcher>();
			go.SetActive(true);
			return ring;
		}

		/// <summary>
		/// A star door: the sliding door sprite with its blocking collider and the dialog that
		/// counts the rings left.
		/// </summary>
		public static StarDoorScript StarDoor(Vector3 pos)
		{
			// The door's collider is not a trigger, so it blocks, and it is 0.32 x 0.64. The
			// star-door test expects it to be disabled once the door opens.
			var go = new GameObject("StarDoor");
			go.SetActive(false);
			go.transform.position = pos;
			var sprite = Scenes.Child(go, "Door");
			sprite.AddComponent<Renderer>();
			sprite.AddComponent<tk2dClippedSprite>();
			sprite.AddComponent<BoxCollider2D>().size = new Vector2(0.32f, 0.64f);
			var dialog = Scenes.Child(go, "Dialog");
			Scenes.Child(dialog, "Text").AddComponent<tk2dTextMesh>();
			dialog.AddComponent<StarDoorDialogScript>();
			var door = go.AddComponent<StarDoorScript>();
			go.SetActive(true);
			return door;
		}

		/// <summary>
		/// Players who joined with their own pads.
		/// </summary>
		public static List<HostInputDevice> Join(int count)
		{
			// Existing players are cleared first, so count becomes the total. Each pad is attached
			// to InputManager and added as a player with useKeyboard off.
			AppManager.Players.ClearPlayers();
			var pads = new List<HostInputDevice>();
			for (int i = 0; i < count; i++) {
				var pad = new HostInputDevice();
				InputManager.AttachDevice(pad);
				AppManager.Players.AddPlayer(new InputSource(pad) { useKeyboard = false });
				pads.Add(pad);
			}
			return pads;
		}

		/// <summary>
		/// A checkpoint platform with its animated sprite and trigger.
		/// </summary>
		public static CheckpointPlatformScript Checkpoint(Vector3 pos)
		{
			// The trigger is on the root, so Touch on the checkpoint hits it.
			var go = new GameObject("Checkpoint");
			go.SetActive(false);
			go.transform.position = pos;
			go.AddComponent<BoxCollider2D>().isTrigger = true;
			var checkpoint = go.AddComponent<CheckpointPlatformScript>();
			checkpoint.platform = Animated(go, "Platform");
			go.SetActive(true);
			return checkpoint;
		}

		/// <summary>
		/// Spikes that kill on touch.
		/// </summary>
		public static Collider2D Spikes(Vector3 pos)
		{
			// The spikes carry no script: the kill comes from the KillPlayer tag on a trigger
			// collider.
			var go = new GameObject("Spikes");
			go.tag = GameTags.KillPlayer;
			go.transform.position = pos;
			var col = go.AddComponent<BoxCollider2D>();
			col.isTrigger = true;
			return col;
		}

		/// <summary>
		/// An in-level warp door: the door (WarpDoorScript with its sprites, label and trigger), the
		/// warp-in spot in front of it and the checkpoint marker. A door without a target is locked.
		/// </summary>
		public static InLevelWarpDoorScript WarpDoor(Vector3 pos, Transform target)
		{
			// The trigger, dispatcher and WarpDoorScript sit on the Door child. The warp-in spot
			// is placed 0.02 above the root.
			var go = new GameObject("InLevelWarpDoor");
			go.SetActive(false);
			go.transform.position = pos;
			var doorObject = Scenes.Child(go, "Door");
			doorObject.AddComponent<BoxCollider2D>().isTrigger = true;
			doorObject.AddComponent<ColliderDispatcher>();
			Scenes.Child(doorObject, "Label").AddComponent<TextMeshPro>();
			var door = doorObject.AddComponent<WarpDoorScript>();
			door.activeDoor = Scenes.Child(doorObject, "Active").AddComponent<tk2dSprite>();
			door.normalDoor = Scenes.Child(doorObject, "Normal").AddComponent<tk2dSprite>();
			door.lockedDoor = Scenes.Child(doorObject, "Locked").AddComponent<tk2dSprite>();
			var warp = go.AddComponent<InLevelWarpDoorScript>();
			warp.warpInPos = Scenes.Child(go, "WarpIn").transform;
			warp.warpInPos.localPosition = new Vector3(0, 0.02f, 0);
			warp.warpTarget = target;
			warp.checkpointSprite = Animated(go, "Checkpoint");
			warp.checkpointActiveSprite = Scenes.Child(go, "CheckpointActive").AddComponent<tk2dClippedSprite>();
			go.SetActive(true);
			return warp;
		}

		/// <summary>
		/// A star: its trigger and sprite, the sparkle and particles shown when taken.
		/// </summary>
		public static StarScript Star(Vector3 pos, StarType type, GameObject parent = null)
		{
			// Given a parent, the star becomes that parent's Star child. Activating it only takes
			// effect once the still-inactive platform root is activated.
			var go = parent ? Scenes.Child(parent, "Star") : new GameObject("Star");
			bool wasActive = go.activeSelf;
			go.SetActive(false);
			go.transform.position = pos;
			go.AddComponent<BoxCollider2D>().isTrigger = true;
			go.AddComponent<Renderer>();
			var star = go.AddComponent<StarScript>();
			star.type = type;
			star.star = go.AddComponent<tk2dSpriteAnimator>();
			star.sparkle = Animated(go, "Sparkle");
			star.sparkle.gameObject.SetActive(false);
			star.particles = Scenes.Child(go, "Particles").transform;
			go.SetActive(true);
			return star;
		}

		/// <summary>
		/// The time-trial star on its platform, with the enabled and locked looks and the target
		/// time sign.
		/// </summary>
		public static StarPlatformTimeScript TimeStarPlatform(Vector3 pos)
		{
			var go = new GameObject("TimeStarPlatform");
			go.SetActive(false);
			go.transform.position = pos;
			var platform = go.AddComponent<StarPlatformTimeScript>();
			platform.enabledState = Scenes.Child(go, "Enabled").transform;
			platform.disabledState = Scenes.Child(go, "Disabled").transform;
			platform.timeText = Scenes.Child(go, "Time").AddComponent<tk2dTextMesh>();
			platform.bottomSprite = Scenes.Child(go, "Bottom").AddComponent<tk2dSprite>();
			// The star sits 0.2 above its platform.
			Star(pos + new Vector3(0, 0.2f, 0), StarType.timeTrial, go);
			go.SetActive(true);
			return platform;
		}

		/// <summary>
		/// A treasure box holding an item (hidden until found), a toonie, sparkles and its trigger.
		/// </summary>
		public static RexCollectible TreasureBox(Vector3 pos, CollectibleType type)
		{
			var go = new GameObject("TreasureBox");
			go.SetActive(false);
			go.transform.position = pos;
			var trigger = Scenes.Child(go, "Trigger");
			trigger.AddComponent<BoxCollider2D>().isTrigger = true;
			trigger.AddComponent<ColliderDispatcher>();
			var sparkles = Scenes.Child(go, "Sparkles");
			Scenes.Child(sparkles, "Particles").AddComponent<ParticleSystem>();
			var item = Scenes.Child(go, "Item");
			// The Item child carries the collectible type that is saved when found.
			item.AddComponent<RexRoomItem>().collectibleType = type;
			var itemSprite = Scenes.Child(item, "Sprite");
			itemSprite.AddComponent<Renderer>();
			itemSprite.AddComponent<tk2dSprite>();
			// The toonie child holds its own trigger, a floaty for its text, and a BonusCoinScript
			// wired to its coin sprite and sparkle.
			var toonie = Scenes.Child(go, "Toonie");
			var toonieTrigger = Scenes.Child(toonie, "Trigger");
			toonieTrigger.AddComponent<CircleCollider2D>().isTrigger = true;
			toonieTrigger.AddComponent<ColliderDispatcher>();
			var floaty = Scenes.Child(toonie, "Floaty");
			Scenes.Child(floaty, "Text").AddComponent<TextMeshPro>();
			floaty.AddComponent<FloatyScript>();
			var coin = toonie.AddComponent<BonusCoinScript>();
			coin.coin = Scenes.Child(toonie, "Coin").AddComponent<tk2dSprite>().transform;
			coin.sparkle = Scenes.Child(toonie, "Sparkle").transform;
			var box = go.AddComponent<RexCollectible>();
			box.box = Animated(go, "Box");
			box.sparkles = sparkles.transform;
			go.SetActive(true);
			return box;
		}

		/// <summary>
		/// The exit platform with its warp trigger.
		/// </summary>
		public static ExitPlatformScript Exit(Vector3 pos)
		{
			var go = new GameObject("ExitPlatform");
			go.SetActive(false);
			go.transform.position = pos;
			// The warp trigger is on the Warp child, and its dispatcher is kept as warpCollider,
			// which tests touch.
			var trigger = Scenes.Child(go, "Warp");
			trigger.AddComponent<BoxCollider2D>().isTrigger = true;
			var exit = go.AddComponent<ExitPlatformScript>();
			exit.warpCollider = trigger.AddComponent<ColliderDispatcher>();
			go.SetActive(true);
			return exit;
		}

		/// <summary>
		/// The lives display in the HUD: three icons, each with the text shown when its life is gone.
		/// </summary>
		public static RexLivesGui LivesGui()
		{
			// The HUD must already be in the scene: the display is placed under its top-right pin.
			var hud = UnityEngine.Object.FindObjectOfType<GameGuiScript>();
			var go = Scenes.Child(hud.topRightPin.gameObject, "Lives");
			go.SetActive(false);
			var lives = go.AddComponent<RexLivesGui>();
			lives.life1 = LifeIcon(go, "Life1");
			lives.life2 = LifeIcon(go, "Life2");
			lives.life3 = LifeIcon(go, "Life3");
			go.SetActive(true);
			return lives;
		}

		/// <summary>
		/// Each icon gets a sprite and a Lost child with a TextMeshPro. G9 reads that child with
		/// inactive objects included.
		/// </summary>
		static Transform LifeIcon(GameObject parent, string name)
		{
			var icon = Scenes.Child(parent, name);
			icon.AddComponent<tk2dSprite>();
			Scenes.Child(icon, "Lost").AddComponent<TextMeshPro>();
			return icon.transform;
		}

		/// <summary>
		/// A coin: its sprite (seen by the camera) and the sparkle shown when taken.
		/// </summary>
		public static CoinScript Coin(Vector3 pos)
		{
			// The coin's root holds the renderer, CoinScript and its sprite. The sparkle is an
			// animated child.
			var go = new GameObject("Coin");
			go.SetActive(false);
			go.transform.position = pos;
			go.AddComponent<Renderer>();
			var coin = go.AddComponent<CoinScript>();
			coin.coinSprite = go.AddComponent<tk2dSprite>();
			coin.sparkle = Animated(go, "Sparkle");
			go.SetActive(true);
			return coin;
		}

		/// <summary>
		/// The no-deaths star on its platform, with the enabled and locked looks.
		/// </summary>
		public static StarPlatformNoKillsScript NoDeathStarPlatform(Vector3 pos)
		{
			// This builder mirrors the time-star platform but has no time sign. The star sits 0.2
			// above the platform.
			var go = new GameObject("NoDeathStarPlatform");
			go.SetActive(false);
			go.transform.position = pos;
			var platform = go.AddComponent<StarPlatformNoKillsScript>();
			platform.enabledState = Scenes.Child(go, "Enabled").transform;
			platform.disabledState = Scenes.Child(go, "Disabled").transform;
			platform.bottomSprite = Scenes.Child(go, "Bottom").AddComponent<tk2dSprite>();
			Star(pos + new Vector3(0, 0.2f, 0), StarType.noDeaths, go);
			go.SetActive(true);
			return platform;
		}

		/// <summary>
		/// The level's background: it sets the camera's bounds and moves one parallax layer at the
		/// given speed (the other layers hold no object).
		/// </summary>
		public static CameraBgScript Background(Vector3 boundsCentre, Vector2 boundsSize, float speed)
		{
			// The bounds child is placed at the given centre with the given size as a trigger.
			// Only layer0 gets a target, and layers 1 to 7 are empty ParallaxLayer instances.
			var go = new GameObject("Background");
			go.SetActive(false);
			var bounds = Scenes.Child(go, "CameraBounds");
			bounds.transform.position = boundsCentre;
			var box = bounds.AddComponent<BoxCollider2D>();
			box.size = boundsSize;
			box.isTrigger = true;
			var bg = go.AddComponent<CameraBgScript>();
			bg.cameraBounds = box;
			bg.layer0 = new ParallaxLayer { target = Scenes.Child(go, "Hills").transform, speed = speed };
			bg.layer1 = new ParallaxLayer();
			bg.layer2 = new ParallaxLayer();
			bg.layer3 = new ParallaxLayer();
			bg.layer4 = new ParallaxLayer();
			bg.layer5 = new ParallaxLayer();
			bg.layer6 = new ParallaxLayer();
			bg.layer7 = new ParallaxLayer();
			go.SetActive(true);
			return bg;
		}

		/// <summary>
		/// The jukebox: its trigger and the flasher of its sprite.
		/// </summary>
		public static ColliderDispatcher Jukebox(Vector3 pos)
		{
			// The dispatcher is returned because its object holds the trigger that the jukebox
			// test fires.
			var go = new GameObject("Jukebox");
			go.SetActive(false);
			go.transform.position = pos;
			go.AddComponent<BoxCollider2D>().isTrigger = true;
			var dispatcher = go.AddComponent<ColliderDispatcher>();
			Scenes.Child(go, "Sprite").AddComponent<tk2dSprite>();
			go.AddComponent<SpriteFlasher>();
			go.AddComponent<JukeboxCollectibleScript>();
			go.SetActive(true);
			return dispatcher;
		}

		/// <summary>
		/// Creates a named child with a renderer, a sprite and an animator, and returns the
		/// animator. It is used for sparkles, platforms and the treasure box.
		/// </summary>
		static tk2dSpriteAnimator Animated(GameObject parent, string name)
		{
			var go = Scenes.Child(parent, name);
			go.AddComponent<Renderer>();
			go.AddComponent<tk2dSprite>();
			return go.AddComponent<tk2dSpriteAnimator>();
		}
	}
}
