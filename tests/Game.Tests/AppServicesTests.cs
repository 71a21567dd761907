/*
 * Exercises the app's services end to end. Most tests build the app and the scene objects they
 * need, drive time with EngineHost.Step and Run, and feed input through key taps and trigger
 * events. They then assert on the save data, sounds, texts and transforms that result. The nested
 * builders make each object hierarchy under an inactive root, wire the scripts' fields and then
 * activate it, so the scripts start with their references in place. Tap and SavedSlot are shared
 * helpers, and tests that change static flags put them back in finally blocks so later tests start
 * clean.
 */
using System.Collections.Generic;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using Seltemex.Libs;
using Steamworks;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// App services: Rex's room, closet, stories, tutorial, achievements, sound, texts, debug keys,
	/// device information and the shared utilities.
	/// </summary>
	public class AppServicesTests : GameTest
	{
		[Fact]
		public void S8_RexsRoomShowsTrophiesStarsItemsAndJukeboxTrack()
		{
			// The save data is changed after the app is built and before the room loads, so the
			// room reads this state when it starts.
			Scenes.BuildApp();
			// Only the speed-run trophy is earned, so later the speed sprite is opaque and the
			// adventure and rage sprites stay dimmed at alpha 0.2.
			AppManager.SaveData.GlobalProgress.hasCompletedSpeedRun = true;
			AppManager.CurrentSave.JukeboxTrack = 2;
			// Exactly one normal star is collected; the Rexputer later shows it as the two-digit
			// "01".
			AppManager.CurrentSave.GetLevelProgress(new LevelData("Level-1.unity")).CollectStar(StarType.normal);
			// Only the top hat is collected, so its sprite child ends up active and the bacon
			// poster's stays inactive.
			AppManager.CurrentSave.CollectItem(CollectibleType.TopHat, "Level-1.unity");
			// The P-switch is activated through the tutorial level's data, yet the assertion below
			// checks it under the Rex's Room name.
			AppManager.CurrentSave.ActivatePSwitch(AppManager.GameLevels.GetLevelByScene(LevelNames.Tutorial + ".unity"));
			RexRoom room = null;
			// The builder's result is captured in room so the assertions can reach the shelf,
			// Rexputer and items once the level loads.
			Scenes.RegisterLevel(LevelNames.RexsRoom, Vector3.zero, () => room = RexRoom.Build());

			Application.LoadLevel(LevelNames.RexsRoom);
			// Two frames let the room's scripts start and then apply the saved state before
			// anything is checked.
			EngineHost.Step(2);

			Assert.Equal(1f, room.shelf.speed.color.a);
			Assert.Equal(0.2f, room.shelf.adventure.color.a);
			Assert.Equal(0.2f, room.shelf.rage.color.a);
			// Jukebox track 2 in the save picks the third entry of Sounds.musicTracks. It must be
			// both the current music and a played sound that has not been stopped.
			Assert.Equal(Sounds.musicTracks[2], Sounds.CurrentMusic);
			Assert.Contains(MasterAudio.Played, s => s.name == Sounds.musicTracks[2] && !s.stopped);
			Assert.False(room.starAnimation.activeSelf);
			Assert.True(AppManager.CurrentSave.IsPSwitchActivated(LevelNames.RexsRoom));
			Assert.Equal("01", room.rexputer.starText.text);
			// Child 0 is the "Sprite" child that RexRoom.Item creates, so this checks the
			// collected item's visibility directly.
			Assert.True(room.topHat.transform.GetChild(0).gameObject.activeSelf);
			Assert.False(room.baconPoster.transform.GetChild(0).gameObject.activeSelf);
		}

		[Fact]
		public void S9_ClosetKeepsThePickedBodyOnOkAndRestoresItOnCancel()
		{
			Closet closet = null;
			// The closet's part points sit around (0.2, 0.14), near where Rex stands in the room.
			Scenes.RegisterLevel(LevelNames.RexsRoom, Vector3.zero, () => closet = Closet.Build(new Vector3(0.2f, 0.14f, 0)));
			Scenes.BuildApp();
			Application.LoadLevel(LevelNames.RexsRoom);
			EngineHost.Step();
			var rex = GameManager.instance.player1;
			// No collisions are solved here: kinematic, Rex stays on the floor.
			rex.Rigidbody.isKinematic = true;
			// One second lets Rex settle and the room finish starting before the closet is used.
			EngineHost.Run(1f);
			var owned = AppManager.CurrentSave.Purchases.bodies;
			// At least two owned bodies are needed, or the next body would be the current one and
			// the swap could not be seen.
			Assert.True(owned.Count > 1);
			var firstBody = rex.model.skin.body;
			// The next owned body wraps past the end of the list. With three bodies and the
			// current one at index 2, (2 + 1) % 3 = 0 picks the first.
			var secondBody = owned[(owned.IndexOf(firstBody) + 1) % owned.Count];
			var rexBody = rex.bodyColliders.GetComponent<Collider2D>();

			// Entering the start trigger opens the closet; after a second Rex is expected to be
			// Disabled while the menu has control.
			EngineHost.TriggerEnter(rexBody, closet.start);
			EngineHost.Run(1f);
			Assert.Equal(PlayerStateType.Disabled, rex.model.CurrentState);
			// Down then Right is expected to land on the next owned body, and Return confirms it
			// and gives Rex back his Normal state.
			Tap(KeyCode.DownArrow);
			Tap(KeyCode.RightArrow);
			Tap(KeyCode.Return);
			Assert.Equal(PlayerStateType.Normal, rex.model.CurrentState);
			Assert.Equal(secondBody, rex.model.skin.body);
			// SavedSlot reads the file, so this proves the confirmed body was written to disk, not
			// just set on the model.
			Assert.Equal(secondBody, SavedSlot().Skins.player1.body);

			// Leaving through the end trigger before entering the start trigger again reopens the
			// closet with a fresh choice.
			EngineHost.TriggerEnter(rexBody, closet.end);
			EngineHost.TriggerEnter(rexBody, closet.start);
			EngineHost.Run(1f);
			Tap(KeyCode.DownArrow);
			Tap(KeyCode.RightArrow);
			// The preview changes the body before any confirmation, and Backspace (Cancel) must
			// bring back the body confirmed earlier.
			Assert.NotEqual(secondBody, rex.model.skin.body);
			Tap(KeyCode.Backspace);
			Assert.Equal(secondBody, rex.model.skin.body);
		}

		[Fact]
		public void S16_StoriesSetTheStoryFlagSaveAndMoveOn()
		{
			Scenes.BuildApp();
			EngineHost.RegisterScene(LevelNames.Story2, () => StoryScenes.BuildStory2());
			Application.LoadLevel(LevelNames.Story2);
			// 6.5 seconds runs the opening scenes before five Return taps step through the rest of
			// the story.
			EngineHost.Run(6.5f);
			for (int i = 0; i < 5; i++) {
				Tap(KeyCode.Return);
			}
			// showAsteroidOnLoad is static and outlives this test, so the finally clears it even
			// when an assertion fails.
			try {
				EngineHost.Run(1.5f);

				Assert.Equal(LevelNames.GalaxyMap, Application.loadedLevelName);
				Assert.True(GalaxyManager.showAsteroidOnLoad);
				Assert.True(SavedSlot().HasCompletedStory1);
			} finally {
				GalaxyManager.showAsteroidOnLoad = false;
			}

			// The flag is cleared and saved so that finishing Story 1 must set it again for the
			// last assertion to hold.
			AppManager.CurrentSave.HasCompletedStory1 = false;
			AppManager.Save();
			List<GameObject> slides = null;
			// Three slides are built; slides captures the manager's own list so their visibility
			// can be checked.
			EngineHost.RegisterScene("Story1", () => slides = StoryScenes.BuildStory1(3));
			Application.LoadLevel("Story1");
			EngineHost.Run(2.5f);
			Assert.True(slides[0].activeSelf);
			// Each Space moves on a slide and 2.6 seconds lets the change finish. After the third,
			// the story ends in Rex's Room.
			for (int i = 0; i < 3; i++) {
				Tap(KeyCode.Space);
				EngineHost.Run(2.6f);
			}

			Assert.Equal(LevelNames.RexsRoom, Application.loadedLevelName);
			Assert.True(SavedSlot().HasCompletedStory1);
		}

		[Fact]
		public void S16_NegaRexSpeechShowsItsSevenLinesThenCloses()
		{
			Scenes.BuildApp();
			// The speech screen is added under the app's GUI before ShowNGUI asks for it, so the
			// GUI finds an existing screen to show.
			var speech = StoryScenes.AddSpeech(AppManager.Gui);
			int closed = 0;
			// closed counts calls to the screen's callback; exactly one is expected after the last
			// line.
			AppManager.Gui.ShowNGUI<NGUI_NegaRexSpeech>(false, false).closed = () => closed++;
			var lines = new List<string>();
			// Each round waits 1.5 seconds for the line to show, records it and taps Return to
			// move on; seven rounds cover every line.
			for (int i = 0; i < 7; i++) {
				EngineHost.Run(1.5f);
				lines.Add(speech.text.text);
				Tap(KeyCode.Return);
			}
			// The extra second lets the screen close after the seventh tap.
			EngineHost.Run(1f);

			Assert.Equal(new[] { "SCENE 3-1", "SCENE 3-2", "SCENE 3-3", "SCENE 3-4", "SCENE 3-5", "SCENE 3-6", "SCENE 3-7" }, lines);
			Assert.Equal(1, closed);
			Assert.False(speech.gameObject.activeSelf);
		}

		[Fact]
		public void S17_TutorialPromptHidesOnItsMoveAndTheCameraFollowsAfterTheExit()
		{
			Tutorial tutorial = null;
			// The room focus at (3, 1) is where the camera is expected to hold while Rex is inside
			// the room.
			Scenes.RegisterLevel(LevelNames.Tutorial, Vector3.zero, () => tutorial = Tutorial.Build(new Vector3(3, 1, 0)));
			Scenes.BuildApp();
			Application.LoadLevel(LevelNames.Tutorial);
			EngineHost.Step();
			var rex = GameManager.instance.player1;
			// The stand-in solves no collisions: the floor that holds Rex up is played by keeping
			// him kinematic (he still moves by his velocity).
			rex.Rigidbody.isKinematic = true;
			EngineHost.Run(1f);
			var camera = AppManager.Camera.transform;
			rex.Pos = new Vector3(0, 0.5f, 0);
			EngineHost.Step();
			// The camera takes its x from the room focus, 3, and its y from Rex, 0.5, as the
			// assertion expects.
			Assert.Equal(new Vector2(3, 0.5f), (Vector2)camera.position);

			var rexBody = rex.bodyColliders.GetComponent<Collider2D>();
			// Rex's body inside the Dash prompt's trigger shows the label.
			EngineHost.TriggerStay(rexBody, tutorial.dashPrompt);
			Assert.True(tutorial.dashLabel.activeSelf);
			// Right is held across the X tap so the dash has a direction; the dash colliders then
			// touching the prompt hide its label.
			EngineHost.Press(KeyCode.RightArrow);
			Tap(KeyCode.X);
			EngineHost.Release(KeyCode.RightArrow);
			Assert.True(rex.model.IsDashing);
			EngineHost.TriggerStay(rex.dashColliders.GetComponent<Collider2D>(), tutorial.dashPrompt);
			Assert.False(tutorial.dashLabel.activeSelf);

			EngineHost.Run(1f);
			// After the exit trigger and four seconds the camera stops holding the room. Moving
			// Rex to x = 7 must bring it there within two decimals.
			EngineHost.TriggerEnter(rexBody, tutorial.exit);
			EngineHost.Run(4f);
			rex.Pos = new Vector3(7, rex.Pos.y, 0);
			EngineHost.Run(2f);
			Assert.Equal(7f, camera.position.x, 2);
		}

		[Fact]
		public void S18_AchievementIsSetOnceAndOnlyWithSteam()
		{
			// Achievements keeps state between calls, so the list is cleared first.
			Achievements.Clear();

			Achievements.Submit(Achievements.Type.boss4);
			// The second Submit of boss4 must add nothing: completed holds boss4 exactly once.
			Achievements.Submit(Achievements.Type.boss4);

			bool achieved;
			SteamUserStats.GetAchievement("boss4", out achieved);
			Assert.True(achieved);
			Assert.Equal(new List<Achievements.Type> { Achievements.Type.boss4 }, Achievements.completed);

			// Already unlocked on Steam (an earlier run): nothing is stored this session.
			SteamUserStats.SetAchievement("boss1");
			Achievements.Submit(Achievements.Type.boss1);
			Assert.False(Achievements.HasCompleted(Achievements.Type.boss1));

			// With Steam not running, a submission must neither unlock the achievement nor record
			// it. Running is turned back on before the check.
			SteamHost.Running = false;
			Achievements.Submit(Achievements.Type.boss2);
			SteamHost.Running = true;
			SteamUserStats.GetAchievement("boss2", out achieved);
			Assert.False(achieved);
			Assert.False(Achievements.HasCompleted(Achievements.Type.boss2));
		}

		[Fact]
		public void S19_EffectsMixWithFxMasterAndNewMusicFadesTheOld()
		{
			Scenes.BuildApp();
			// The played effect's expected 0.325 is half of 0.65, so halving FxMaster halves the
			// effect's volume.
			Sounds.FxMaster = 0.5f;

			Sounds.Play(Sounds.Fx_CollectRing, 1);
			Assert.Equal(0.325f, MasterAudio.Played[MasterAudio.Played.Count - 1].Volume, 4);

			Sounds.PlayMusic(Sounds.Music_Level_01);
			var first = MasterAudio.Played[MasterAudio.Played.Count - 1];
			// The second track asks for a fade of the first; after 0.25 seconds the old track is
			// partly faded, between 0.01 and 0.9 of MusicMaster.
			Sounds.PlayMusic(Sounds.Music_Level_02, 1, true);
			var second = MasterAudio.Played[MasterAudio.Played.Count - 1];
			EngineHost.Run(0.25f);
			Assert.InRange(first.Volume, 0.01f, Sounds.MusicMaster * 0.9f);
			// After another second the old track must be stopped and the new one at full
			// MusicMaster volume.
			EngineHost.Run(1f);

			Assert.True(first.stopped);
			Assert.Equal(Sounds.Music_Level_02, second.name);
			Assert.Equal(Sounds.MusicMaster, second.Volume, 4);
			Assert.Equal(Sounds.Music_Level_02, Sounds.CurrentMusic);

			// The music slider mixes the master with the track's own volume.
			Sounds.PlayMusic(Sounds.Music_Level_03, 0.5f);
			Sounds.MusicMaster = 0.5f;
			// Track volume 0.5 times MusicMaster 0.5 gives the group volume 0.25.
			Assert.Equal(0.25f, MasterAudio.GetGroupVolume(Sounds.Music_Level_03), 4);
		}

		[Fact]
		public void S20_LocalizerShowsTheTextForItsKey()
		{
			var label = new GameObject("Label");
			// The label is inactive while its components are added, so the localizer's key and
			// suffix are set before it runs.
			label.SetActive(false);
			var text = label.AddComponent<TextMeshPro>();
			var localizer = label.AddComponent<TextMeshProLocalizer>();
			// The padded key still resolves to "Speed Run", and the suffix is appended after the
			// text.
			localizer.key = " speedrun title ";
			localizer.suffix = ":";
			label.SetActive(true);
			EngineHost.Step();

			Assert.Equal("Speed Run:", text.text);
		}

		[Fact]
		public void S21_DebugKeysAddCoinsAndWarpToTheFinish()
		{
			FinishSpinnerScript finish = null;
			Scenes.RegisterLevel(LevelNames.FlowRider, Vector3.zero, () => {
				finish = AddFinishSpinner(new Vector3(6, 0.14f, 0));
			});
			Scenes.BuildApp();
			// enableDebugMode is static, so the finally turns it off even when an assertion fails.
			AppManager.enableDebugMode = true;
			try {
				Application.LoadLevel(LevelNames.FlowRider);
				// Three seconds let the level load and Rex spawn before the keys are tapped.
				EngineHost.Run(3f);
				var rex = GameManager.instance.player1;
				int coins = AppManager.CurrentSave.NumCoins;
				Assert.True(DebugGuiScript.EnableKeyListeners);

				// Equals adds 1,000,000 coins and F warps Rex onto the finish spinner. Either is
				// expected to mark the run as cheated, and the clock must read the level's target
				// time minus one second.
				Tap(KeyCode.Equals);
				Tap(KeyCode.F);

				Assert.Equal(coins + 1000000, AppManager.CurrentSave.NumCoins);
				Assert.True(GameManager.instance.cheaterDetected);
				Assert.Equal(finish.Pos, rex.Pos);
				Assert.Equal(GameManager.instance.LevelData.targetTime - 1, GameManager.ClockTime, 1);
			} finally {
				AppManager.enableDebugMode = false;
			}

			// Without debug mode the keys do nothing.
			int before = AppManager.CurrentSave.NumCoins;
			Tap(KeyCode.Equals);
			Assert.Equal(before, AppManager.CurrentSave.NumCoins);
		}

		[Fact]
		public void S23_DeviceInfoOnAndroidUsesTheScreenDpi()
		{
			EngineHost.Platform = RuntimePlatform.Android;
			EngineHost.ScreenDpi = 320;
			// The screen's diagonal is √(1920² + 1080²) ≈ 2202.9 pixels; at 320 dpi that is about
			// 6.88 inches, the expected physical size.
			EngineHost.ScreenWidth = 1920;
			EngineHost.ScreenHeight = 1080;

			Scenes.BuildApp();

			Assert.True(DeviceUtils.IsAndroid);
			Assert.Equal(320f, DeviceUtils.Dpi);
			Assert.Equal(6.88f, DeviceUtils.PhysicalSize, 2);
			// The hit size expected is the dpi times 0.45, that is 144.
			Assert.Equal(320f * 0.45f, DeviceUtils.HitSize, 3);
		}

		[Fact]
		public void S24_UtilitiesFormatFindSnapAndWaitInRealTime()
		{
			// 83.5 seconds is 1 minute 23.5 seconds, written "01:23.50".
			Assert.Equal("01:23.50", GameUtils.FormatTime(83.5f));
			Assert.Equal("00042", GameUtils.FormatCoins(42));
			// Only x and y are rounded, to two decimals: 1.236 becomes 1.24 and z stays 5.
			Assert.Equal(new Vector3(1.24f, 0, 5), new Vector3(1.236f, 0, 5).SnapXY());

			var target = new GameObject("Target").transform;
			var near = new GameObject("Near").transform;
			near.position = new Vector3(1, 1, 0);
			var far = new GameObject("Far").transform;
			far.position = new Vector3(-4, 0, 0);
			// The target is at the origin: Near is √2 ≈ 1.41 away and Far is 4 away, so Near is
			// returned.
			Assert.Same(near, GameUtils.GetClosest(target, new List<Transform> { far, near }));
			VectorUtils.SetRotationZ(90, far);
			Assert.Equal(90f, far.eulerAngles.z, 3);

			// A hit-stop waits in real time while the game's time stands still.
			Scenes.BuildApp();
			AppManager.Sleep(0.5f);
			// One frame lets the sleep take hold and set the time scale to 0; half a second of
			// real time restores it to 1.
			EngineHost.Step();
			Assert.Equal(0f, AppManager.TimeScale);
			EngineHost.Run(0.5f);
			Assert.Equal(1f, AppManager.TimeScale);
		}

		/// <summary>
		/// The level's finish line: the spinner on its trigger, with its animation and particles.
		/// </summary>
		static FinishSpinnerScript AddFinishSpinner(Vector3 pos)
		{
			// The spinner is built inactive and switched on only after its children exist, so its
			// script starts with the collider, sprite, animator and particles in place.
			var go = new GameObject("FinishSpinner");
			go.SetActive(false);
			go.transform.position = pos;
			go.AddComponent<BoxCollider2D>().isTrigger = true;
			go.AddComponent<ColliderDispatcher>();
			var top = Scenes.Child(go, "Top");
			top.AddComponent<tk2dSprite>();
			top.AddComponent<tk2dSpriteAnimator>();
			Scenes.Child(go, "Particles").AddComponent<ParticleSystem>();
			var finish = go.AddComponent<FinishSpinnerScript>();
			go.SetActive(true);
			return finish;
		}

		/// <summary>
		/// One frame with the key down, then one with it up.
		/// </summary>
		static void Tap(KeyCode key)
		{
			// The release comes a frame after the press, so the next Tap of the same key is seen
			// as a new press.
			EngineHost.Press(key);
			EngineHost.Step();
			EngineHost.Release(key);
			EngineHost.Step();
		}

		/// <summary>
		/// The current slot as the save file holds it.
		/// </summary>
		static GameSaveApi SavedSlot()
		{
			// Loading from the file, not from AppManager.CurrentSave, shows what was actually
			// saved.
			var data = UniversalFile.Instance.Load<SaveData>(Application.persistentDataPath + "/" + AppManager.SaveFileName, false);
			return new GameSaveApi(data.GameSaves[data.currentSaveIndex]);
		}
	}

	/// <summary>
	/// Rex's room as its scene would hold it besides the level's own objects: the room manager with the star sign,
	/// the trophy shelf, the Rexputer and two collectible items.
	/// </summary>
	class RexRoom
	{
		public GameObject starAnimation;
		public TrophyShelfScript shelf;
		public RexputerScript rexputer;
		public RexRoomItem topHat;
		public RexRoomItem baconPoster;

		/// <summary>
		/// The root stays inactive until every field is wired, so the room scripts start with their
		/// references set.
		/// </summary>
		public static RexRoom Build()
		{
			var room = new RexRoom();
			var root = new GameObject("Room");
			root.SetActive(false);
			var manager = root.AddComponent<RexRoomManager>();
			var sign = Scenes.Child(root, "StarSign");
			room.starAnimation = Scenes.Child(sign, "Stars");
			room.starAnimation.AddComponent<ObjectAnimator>();
			manager.starSign = sign.transform;

			var shelfObject = Scenes.Child(root, "Trophies");
			room.shelf = shelfObject.AddComponent<TrophyShelfScript>();
			room.shelf.adventure = Scenes.Child(shelfObject, "Adventure").AddComponent<tk2dSprite>();
			room.shelf.rage = Scenes.Child(shelfObject, "Rage").AddComponent<tk2dSprite>();
			room.shelf.speed = Scenes.Child(shelfObject, "Speed").AddComponent<tk2dSprite>();

			var rexputer = Scenes.Child(root, "Rexputer");
			room.rexputer = rexputer.AddComponent<RexputerScript>();
			room.rexputer.timeText = Scenes.Child(rexputer, "Time").AddComponent<tk2dTextMesh>();
			room.rexputer.starText = Scenes.Child(rexputer, "Stars").AddComponent<tk2dTextMesh>();

			room.topHat = Item(root, CollectibleType.TopHat);
			room.baconPoster = Item(root, CollectibleType.BaconPoster);
			root.SetActive(true);
			return room;
		}

		/// <summary>
		/// The "Sprite" child is the item's first child, which is what the tests check with
		/// GetChild(0).
		/// </summary>
		static RexRoomItem Item(GameObject root, CollectibleType type)
		{
			var go = Scenes.Child(root, type.ToString());
			Scenes.Child(go, "Sprite").AddComponent<tk2dSprite>();
			var item = go.AddComponent<RexRoomItem>();
			item.collectibleType = type;
			return item;
		}
	}

	/// <summary>
	/// The closet in Rex's room: start and end triggers, on/off sprites, the four part points with
	/// the arrows, OK and Cancel buttons and the boot particles.
	/// </summary>
	class Closet
	{
		public Collider2D start;
		public Collider2D end;

		/// <summary>
		/// The head and foot points sit 0.1 above and below bodyPoint and the jets point 0.1 to its
		/// left.
		/// </summary>
		public static Closet Build(Vector3 bodyPoint)
		{
			var closet = new Closet();
			var root = new GameObject("Closet");
			root.SetActive(false);
			var script = root.AddComponent<RexClosetScript>();
			script.startTrigger = Trigger(root, "Start", out closet.start);
			script.endTrigger = Trigger(root, "End", out closet.end);
			script.onSprite = Scenes.Child(root, "On");
			script.offSprite = Scenes.Child(root, "Off");
			script.headPoint = Scenes.Child(root, "HeadPoint").transform;
			script.headPoint.position = bodyPoint + new Vector3(0, 0.1f, 0);
			script.bodyPoint = Scenes.Child(root, "BodyPoint").transform;
			script.bodyPoint.position = bodyPoint;
			script.footPoint = Scenes.Child(root, "FootPoint").transform;
			script.footPoint.position = bodyPoint - new Vector3(0, 0.1f, 0);
			script.jetsPoint = Scenes.Child(root, "JetsPoint").transform;
			script.jetsPoint.position = bodyPoint - new Vector3(0.1f, 0, 0);
			script.okButton = Scenes.Child(root, "Ok").AddComponent<SimpleTouchControl>();
			script.cancelButton = Scenes.Child(root, "Cancel").AddComponent<SimpleTouchControl>();
			script.bootParticlesLeft = Scenes.Child(root, "BootsLeft").AddComponent<ParticleSystem>();
			script.bootParticlesRight = Scenes.Child(root, "BootsRight").AddComponent<ParticleSystem>();
			script.arrows = Scenes.Child(root, "Arrows");
			root.SetActive(true);
			return closet;
		}

		/// <summary>
		/// The collider is handed back through out for tests to fire trigger events; the dispatcher
		/// is what the closet script is wired to.
		/// </summary>
		static ColliderDispatcher Trigger(GameObject root, string name, out Collider2D collider)
		{
			var trigger = Scenes.Child(root, name);
			collider = trigger.AddComponent<BoxCollider2D>();
			collider.isTrigger = true;
			return trigger.AddComponent<ColliderDispatcher>();
		}
	}

	/// <summary>
	/// The tutorial room's objects besides the level's own: the manager with its exit trigger and
	/// camera focus, and a Dash prompt with its trigger and label.
	/// </summary>
	class Tutorial
	{
		public Collider2D exit;
		public Collider2D dashPrompt;
		public GameObject dashLabel;

		/// <summary>
		/// The exit's collider goes to the tests and its dispatcher to the manager, so entering it
		/// reaches the tutorial's exit handling.
		/// </summary>
		public static Tutorial Build(Vector3 roomCenter)
		{
			var tutorial = new Tutorial();
			var root = new GameObject("Tutorial");
			root.SetActive(false);
			var manager = root.AddComponent<TutorialManager>();
			var focus = Scenes.Child(root, "RoomFocus");
			focus.transform.position = roomCenter;
			manager.roomCameraFocus = focus.transform;
			var exit = Scenes.Child(root, "Exit");
			tutorial.exit = exit.AddComponent<BoxCollider2D>();
			tutorial.exit.isTrigger = true;
			manager.exitRoomTrigger = exit.AddComponent<ColliderDispatcher>();

			var prompt = Scenes.Child(root, "DashPrompt");
			var button = prompt.AddComponent<TutorialButtonScript>();
			button.type = TutorialButtonType.Dash;
			tutorial.dashLabel = Scenes.Child(prompt, "Label");
			// The label is a child of the prompt, so the tests can read whether it is shown
			// through dashLabel.
			button.label = tutorial.dashLabel.transform;
			var trigger = Scenes.Child(prompt, "Trigger");
			tutorial.dashPrompt = trigger.AddComponent<BoxCollider2D>();
			tutorial.dashPrompt.isTrigger = true;
			trigger.AddComponent<ColliderDispatcher>();
			root.SetActive(true);
			return tutorial;
		}
	}

	/// <summary>
	/// The story scenes and the Nega-Rex speech screen as their scenes and the app prefab hold them.
	/// </summary>
	static class StoryScenes
	{
		/// <summary>
		/// Story 1: the camera, the manager with its slides.
		/// </summary>
		public static List<GameObject> BuildStory1(int count)
		{
			Scenes.BuildCamera();
			var root = new GameObject("Story1");
			root.SetActive(false);
			var manager = root.AddComponent<StoryManager1Script>();
			manager.slides = new List<GameObject>();
			for (int i = 0; i < count; i++) {
				manager.slides.Add(Scenes.Child(root, "Slide" + i));
			}
			root.SetActive(true);
			// The manager's own list is returned, so the tests see the very slides the story
			// shows.
			return manager.slides;
		}

		/// <summary>
		/// Story 2: the camera, three scenes, the third with five texts, and the continue button.
		/// </summary>
		public static StoryManager2Script BuildStory2()
		{
			Scenes.BuildCamera();
			var root = new GameObject("Story2");
			root.SetActive(false);
			var manager = root.AddComponent<StoryManager2Script>();
			manager.continueButton = Scenes.Child(root, "Continue").AddComponent<SimpleTouchControl>();
			manager.scene1 = Scenes.Child(root, "Scene1").transform;
			manager.scene2 = Scenes.Child(root, "Scene2").transform;
			manager.scene3 = Scenes.Child(root, "Scene3").transform;
			var scene3 = manager.scene3.gameObject;
			manager.scene3Text1 = Scenes.Hidden(scene3, "Text1");
			manager.scene3Text2 = Scenes.Hidden(scene3, "Text2");
			manager.scene3Text3 = Scenes.Hidden(scene3, "Text3");
			manager.scene3Text4 = Scenes.Hidden(scene3, "Text4");
			manager.scene3Text5 = Scenes.Hidden(scene3, "Text5");
			root.SetActive(true);
			return manager;
		}

		/// <summary>
		/// The speech screen: its text and the continue button with its sprite.
		/// </summary>
		public static NGUI_NegaRexSpeech AddSpeech(GuiManager gui)
		{
			// The screen is built inactive under the GUI object; showing it through the GUI
			// activates it, and closing must deactivate it again.
			var screen = Scenes.Child(gui.gameObject, "NGUI_NegaRexSpeech");
			screen.SetActive(false);
			screen.AddComponent<UIPanel>();
			var text = Scenes.Child(screen, "Text").AddComponent<TextMeshPro>();
			var button = Scenes.Child(screen, "Button");
			button.AddComponent<SimpleTouchControl>();
			Scenes.Child(button, "Sprite").AddComponent<tk2dSprite>();
			var speech = screen.AddComponent<NGUI_NegaRexSpeech>();
			speech.text = text;
			return speech;
		}
	}
}
