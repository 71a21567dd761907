/*
 * Plays the menus as a player would and checks the result on screen, in the settings and on disk.
 * Keys are held for whole frames with EngineHost.Press, Step and ReleaseAll, and buttons are
 * clicked through NGUIHost. A frame step usually comes between a screen appearing and a click on
 * it. Each test builds the app and adds only the screens it needs through MenuScenes, which fills
 * the screen fields with named child objects. Results are read from AppManager.Gui.ActiveGui, from
 * AppManager settings and, through ReadSaveFile, from the save file itself.
 */
using System.Collections.Generic;
using System.IO;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using Seltemex.Libs;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MenuTests : GameTest
	{
		/// <summary>
		/// Loads the save file from disk in saveFolder instead of using AppManager's copy, so each
		/// assertion confirms the change was written out.
		/// </summary>
		SaveData ReadSaveFile()
		{
			return UniversalFile.Instance.Load<SaveData>(Path.Combine(saveFolder, AppManager.SaveFileName), false);
		}

		[Fact]
		public void S3_NewSaveSlotStartsTheGameAndDropDeletesIt()
		{
			Scenes.BuildApp();
			MenuScenes.AddModeChooser(AppManager.Gui);
			var difficulty = MenuScenes.AddDifficultyChooser(AppManager.Gui);
			var dialog = MenuScenes.AddMessageDialog(AppManager.Gui);
			MenuScenes.RegisterSaveRoom(1);
			Application.LoadLevel(MenuScenes.SaveRoom);
			// Two frames, as in MissionHost.Start, so that the room is loaded and its scripts have
			// started.
			EngineHost.Step(2);

			// Rex walks into the empty slot's door and presses OK: Speed Run, Easy.
			var door = Object.FindObjectOfType<SaveDoorScript>();
			// The trigger enter puts Rex at the empty slot's door, and Return on the next frame
			// opens the mode chooser there.
			MenuScenes.EnterDoor(door);
			EngineHost.Press(KeyCode.Return);
			EngineHost.Step();
			EngineHost.ReleaseAll();
			var modes = Assert.IsType<NGUI_GameModeChooserGui>(AppManager.Gui.ActiveGui);
			EngineHost.Step();
			// Cancel tells a caller that listens, and OK on the door opens the chooser again.
			int cancelled = 0;
			// cancelled is a callback field, and counting its calls shows that Cancel invokes it
			// exactly once.
			modes.cancelled = () => cancelled++;
			NGUIHost.Click(modes.cancelButton.gameObject);
			Assert.Equal(1, cancelled);
			EngineHost.Press(KeyCode.Return);
			EngineHost.Step();
			EngineHost.ReleaseAll();
			// Return on the door brings back the same chooser instance rather than a new one.
			Assert.Same(modes, AppManager.Gui.ActiveGui);
			EngineHost.Step();
			NGUIHost.Click(modes.speedRunnerButton.gameObject);
			Assert.Same(difficulty, AppManager.Gui.ActiveGui);
			EngineHost.Step();
			NGUIHost.Click(difficulty.easyButton.gameObject);
			// One second of frames covers the level load and the save write that are checked
			// below.
			EngineHost.Run(1f);

			Assert.Equal(LevelNames.RexsRoom, Application.loadedLevelName);
			var saved = ReadSaveFile();
			// Index 1 is the slot given to RegisterSaveRoom(1), because GameSaves is indexed by
			// slot.
			Assert.Equal(1, saved.currentSaveIndex);
			Assert.Equal(GameModes.SpeedRun, saved.GameSaves[1].gameMode);
			Assert.Equal(GameDifficulty.Easy, saved.GameSaves[1].difficulty);

			// Back in the save room the slot shows its game; Drop and OK empty it.
			Application.LoadLevel(MenuScenes.SaveRoom);
			EngineHost.Step(2);
			// The room's builder ran again on reload, so the old door is gone and the new one must
			// be found.
			door = Object.FindObjectOfType<SaveDoorScript>();
			Assert.True(door.progressText.gameObject.activeSelf);
			Assert.True(door.easyLabel.activeSelf);
			MenuScenes.EnterDoor(door);
			// Down at a filled door asks to drop the slot, which opens the message dialog.
			EngineHost.Press(KeyCode.DownArrow);
			EngineHost.Step();
			EngineHost.ReleaseAll();
			Assert.Same(dialog, AppManager.Gui.ActiveGui);
			EngineHost.Step();
			// confirmButton0 is the OK of the OK/Cancel group. After it, the slot is null on disk
			// and the door shows its empty text.
			NGUIHost.Click(dialog.confirmButton0.gameObject);

			Assert.Null(ReadSaveFile().GameSaves[1]);
			Assert.True(door.emptyText.gameObject.activeSelf);
		}

		[Fact]
		public void S5_SettingsMenuBindsKeyAndRevertsResolution()
		{
			Scenes.RegisterMainMenu();
			Scenes.BuildApp();
			var menu = MenuScenes.AddSettingsMenu(AppManager.Gui);
			// Esc on the main menu opens the title pause.
			Application.LoadLevel(LevelNames.MainMenu);
			EngineHost.Step(2);
			EngineHost.Press(KeyCode.Escape);
			EngineHost.Step();
			EngineHost.ReleaseAll();
			var pause = Assert.IsType<NGUI_TitlePause>(AppManager.Gui.ActiveGui);
			EngineHost.Step();
			NGUIHost.Click(pause.settingsButton.gameObject);
			EngineHost.Step();

			// The Jump row waits for a key, K binds it; Apply saves it and returns to the pause menu.
			var jump = menu.GetComponentInChildren<MainMenuKeyControlScript>();
			NGUIHost.Click(jump.key1.gameObject);
			// Clicking a key button puts its row into waiting mode, which shows "???" on that
			// button's label.
			Assert.Equal("???", jump.key1.GetComponentInChildren<TextMeshPro>().text);
			// K, held for one frame, becomes the key in slot 0 of Jump.
			EngineHost.Press(KeyCode.K);
			EngineHost.Step();
			EngineHost.ReleaseAll();
			NGUIHost.Click(menu.applyButton.gameObject);

			Assert.Same(pause, AppManager.Gui.ActiveGui);
			Assert.Equal(KeyCode.K, AppManager.Settings.keyMap.Get(KeyMaps.Type.Jump, 0));
			// The binding is checked both in the live settings and in the save file, so Apply must
			// both apply it and save it.
			Assert.Equal(KeyCode.K, ReadSaveFile().AppSettings.keyMap.Get(KeyMaps.Type.Jump, 0));

			// A new resolution is tried at once; unconfirmed, it reverts after 10 s, also on disk.
			NGUIHost.Click(pause.settingsButton.gameObject);
			EngineHost.Step();
			// Setting the popup list's value selects that entry just as picking it would.
			menu.resolutionList.value = "1600x900";
			NGUIHost.Click(menu.applyButton.gameObject);
			Assert.Equal(1600, Screen.width);
			// 11.5 s runs past the 10 s countdown with no confirm click, so the change is
			// rejected.
			EngineHost.Run(11.5f);

			// 1280 is the width before the change, and the revert also reaches the save file.
			Assert.Equal(1280, Screen.width);
			Assert.Equal(1280, ReadSaveFile().AppSettings.screenWidth);
		}

		[Fact]
		public void S6_KeyMapDrivesPlayerInputAndMenuArrowsRepeat()
		{
			Scenes.BuildApp();
			// UICamera.GetAxis below reads input through this camera and its InControlNGUI
			// component.
			var uiCamera = new GameObject("UICamera");
			uiCamera.AddComponent<UICamera>();
			uiCamera.AddComponent<InControlNGUI>();
			// Binds K to slot 0 of Jump, so pressing K below counts as a jump.
			AppManager.Settings.keyMap.Set(KeyMaps.Type.Jump, KeyCode.K, 0, true);
			var input = AppManager.MenuInputs;

			// NGUI steers by the active device: D is right on the keyboard profile's d-pad.
			EngineHost.Press(KeyCode.D);
			EngineHost.Step();
			Assert.Equal(1f, UICamera.GetAxis("Horizontal"));
			EngineHost.ReleaseAll();

			EngineHost.Press(KeyCode.K);
			EngineHost.Step();
			// WasJumpPressed holds only on the first frame the key is down. IsJumpPressed stays
			// true while the key is held and clears one frame after release.
			Assert.True(input.WasJumpPressed);
			EngineHost.Step();
			Assert.False(input.WasJumpPressed);
			Assert.True(input.IsJumpPressed);
			EngineHost.ReleaseAll();
			EngineHost.Step();
			Assert.False(input.IsJumpPressed);

			// Held right: one Right at once, then one every 0.3 s.
			var menu = new MenuInputSource();
			var rights = new List<int>();
			EngineHost.Press(KeyCode.RightArrow);
			for (int frame = 0; frame < 60; frame++) {
				EngineHost.Step();
				menu.Update();
				if (menu.WasRightPressed) {
					rights.Add(frame);
				}
			}
			// For example, at 1/60 s a frame, 0.3 s is 18 frames, so presses land on frames 0, 18,
			// 36 and 54: four in 60 frames.
			Assert.Equal(0, rights[0]);
			Assert.Equal(4, rights.Count);
			for (int i = 1; i < rights.Count; i++) {
				// Each gap in frames times the frame time must be about 0.3 s, and the range
				// allows for rounding to whole frames.
				Assert.InRange((rights[i] - rights[i - 1]) * EngineHost.FrameTime, 0.29f, 0.33f);
			}
		}

		[Fact]
		public void S7_MessageDialogBackClosesOnlyTheDialog()
		{
			Scenes.BuildApp();
			var dialog = MenuScenes.AddMessageDialog(AppManager.Gui);
			var below = MenuScenes.AddModeChooser(AppManager.Gui);
			AppManager.Gui.ShowNGUI<NGUI_GameModeChooserGui>();
			EngineHost.Step();

			// The closed callback reopens the chooser, as a caller would after the dialog.
			var shown = AppManager.Gui.MessageDialog("HI", "T", false);
			int closed = 0;
			shown.closed = () => {
				closed++;
				AppManager.Gui.ShowNGUI<NGUI_GameModeChooserGui>();
			};
			EngineHost.Step();
			Assert.Same(dialog, AppManager.Gui.ActiveGui);
			Assert.Equal("HI", dialog.messageText.text);
			Assert.Equal("T", dialog.titleText.text);
			Assert.Equal(0f, AppManager.TimeScale);

			// Backspace acts as Back: it closes only the dialog, calls closed once and leaves the
			// chooser active.
			EngineHost.Press(KeyCode.Backspace);
			EngineHost.Step();
			EngineHost.ReleaseAll();
			EngineHost.Step();

			Assert.Equal(1, closed);
			Assert.Same(below, AppManager.Gui.ActiveGui);

			// Back one step to the dialog: the screen shown now goes off.
			AppManager.Gui.ShowPrevGui();
			Assert.Same(dialog, AppManager.Gui.ActiveGui);
			Assert.False(below.gameObject.activeSelf);
		}

		[Fact]
		public void MessageDialogShownAgainConfirmsOnceAndTimesOutInRealTime()
		{
			Scenes.BuildApp();
			var dialog = MenuScenes.AddMessageDialog(AppManager.Gui);
			int confirmed = 0, cancelled = 0;
			// The dialog is shown twice and confirmed is assigned each time, yet one click must
			// give exactly one call and leave no screen active.
			for (int i = 0; i < 2; i++) {
				AppManager.Gui.MessageDialog("A").ShowButtons(MessageDialogType.Ok);
				dialog.confirmed = () => confirmed++;
				EngineHost.Step();
			}
			NGUIHost.Click(dialog.confirmButton1.gameObject);
			Assert.Equal(1, confirmed);
			Assert.Null(AppManager.Gui.ActiveGui);

			// No buttons: it cancels itself after 2 real seconds, though the game is paused.
			AppManager.Gui.MessageDialog("B").ShowButtons(MessageDialogType.None, 2);
			dialog.cancelled = () => cancelled++;
			// After 1.9 s it is still open; 0.2 s more passes 2 s, so it cancels once and the time
			// scale returns to 1.
			EngineHost.Run(1.9f);
			Assert.Same(dialog, AppManager.Gui.ActiveGui);
			EngineHost.Run(0.2f);
			Assert.Equal(1, cancelled);
			Assert.Null(AppManager.Gui.ActiveGui);
			Assert.Equal(1f, AppManager.TimeScale);
		}
	}

	/// <summary>
	/// The menu screens of the app prefab and the save room scene, built as the host would.
	/// </summary>
	static class MenuScenes
	{
		public const string SaveRoom = "SaveRoom";

		/// <summary>
		/// Adds the chooser screen and links its cursor and four buttons to children named after
		/// them.
		/// </summary>
		public static NGUI_GameModeChooserGui AddModeChooser(GuiManager gui)
		{
			var chooser = Scenes.AddScreen<NGUI_GameModeChooserGui>(gui);
			chooser.cursor = Scenes.Child(chooser.gameObject, "Cursor").transform;
			chooser.adventureButton = Button(chooser.gameObject, "Adventure");
			chooser.rageQuitRexButton = Button(chooser.gameObject, "RageQuitRex");
			chooser.speedRunnerButton = Button(chooser.gameObject, "SpeedRun");
			chooser.cancelButton = Button(chooser.gameObject, "Cancel");
			return chooser;
		}

		public static NGUI_GameDifficultyChooser AddDifficultyChooser(GuiManager gui)
		{
			var chooser = Scenes.AddScreen<NGUI_GameDifficultyChooser>(gui);
			chooser.cursor = Scenes.Child(chooser.gameObject, "Cursor").transform;
			chooser.title = Scenes.Child(chooser.gameObject, "Title").AddComponent<TextMeshPro>();
			chooser.easyButton = Button(chooser.gameObject, "Easy");
			chooser.normalButton = Button(chooser.gameObject, "Normal");
			return chooser;
		}

		/// <summary>
		/// confirmButton0 and cancelButton0 sit in the OK/Cancel group, confirmButton1 alone in the
		/// OK group, and cancelButton1 alone in the Cancel group.
		/// </summary>
		public static NGUI_MessageDialog AddMessageDialog(GuiManager gui)
		{
			var dialog = Scenes.AddScreen<NGUI_MessageDialog>(gui);
			dialog.titleText = Scenes.Child(dialog.gameObject, "Title").AddComponent<TextMeshPro>();
			dialog.messageText = Scenes.Child(dialog.gameObject, "Message").AddComponent<TextMeshPro>();
			dialog.okCancelGroup = Scenes.Child(dialog.gameObject, "OkCancel").transform;
			dialog.okGroup = Scenes.Child(dialog.gameObject, "Ok").transform;
			dialog.cancelGroup = Scenes.Child(dialog.gameObject, "Cancel").transform;
			dialog.confirmButton0 = Button(dialog.okCancelGroup.gameObject, "Ok");
			dialog.cancelButton0 = Button(dialog.okCancelGroup.gameObject, "Cancel");
			dialog.confirmButton1 = Button(dialog.okGroup.gameObject, "Ok");
			dialog.cancelButton1 = Button(dialog.cancelGroup.gameObject, "Cancel");
			return dialog;
		}

		/// <summary>
		/// The settings screen: the main panel with its options and a key row for Jump, and the
		/// hidden resolution confirm panel. Its parts are in place before the screen's script.
		/// </summary>
		public static NGUI_MainSettingsMenu AddSettingsMenu(GuiManager gui)
		{
			var screen = Scenes.Child(gui.gameObject, "Settings");
			// The screen is inactive while it is built, so the scripts added below run Awake only
			// once it is turned on.
			screen.SetActive(false);
			screen.AddComponent<UIPanel>();
			var main = Scenes.Child(screen, "Main").AddComponent<UIPanel>();
			// Only the Jump row exists, and both of its key buttons carry labels; S5 reads one of
			// them as "???".
			var jump = Scenes.Child(main.gameObject, "Jump").AddComponent<MainMenuKeyControlScript>();
			jump.type = KeyMaps.Type.Jump;
			jump.key1 = LabelledButton(jump.gameObject, "Key1");
			jump.key2 = LabelledButton(jump.gameObject, "Key2");

			var confirm = Scenes.Child(screen, "ConfirmRes");
			confirm.SetActive(false);
			var confirmRes = confirm.AddComponent<NGUI_MainSettingsConfirmResScript>();
			confirmRes.applyButton = Button(confirm, "Apply");
			confirmRes.cancelButton = Button(confirm, "Cancel");
			confirmRes.countdownText = Scenes.Child(confirm, "Countdown").AddComponent<TextMeshPro>();

			var menu = screen.AddComponent<NGUI_MainSettingsMenu>();
			menu.mainPanel = main;
			menu.confirmResPanel = confirmRes;
			menu.fullscreenToggle = Scenes.Child(main.gameObject, "Fullscreen").AddComponent<UIToggle>();
			menu.vsyncToggle = Scenes.Child(main.gameObject, "Vsync").AddComponent<UIToggle>();
			menu.autoGhostToggle = Scenes.Child(main.gameObject, "AutoGhost").AddComponent<UIToggle>();
			menu.dashCancelToggle = Scenes.Child(main.gameObject, "DashCancel").AddComponent<UIToggle>();
			menu.resolutionList = Scenes.Child(main.gameObject, "Resolution").AddComponent<UIPopupList>();
			menu.fxSlider = Scenes.Child(main.gameObject, "Fx").AddComponent<UISlider>();
			menu.musicSlider = Scenes.Child(main.gameObject, "Music").AddComponent<UISlider>();
			menu.resetControlsButton = Button(main.gameObject, "ResetControls");
			menu.applyButton = Button(main.gameObject, "Apply");
			menu.cancelButton = Button(main.gameObject, "Cancel");
			return menu;
		}

		/// <summary>
		/// The save room: Rex, driven by the menu inputs, the camera, and the door of one save slot
		/// where he stands.
		/// </summary>
		public static void RegisterSaveRoom(int slot)
		{
			// The builder runs on every load of the scene with slot captured, so each load builds
			// a fresh Rex, camera and door.
			EngineHost.RegisterScene(SaveRoom, () => {
				Scenes.BuildRex();
				Scenes.BuildCamera();
				BuildSaveDoor(slot);
				new GameObject("SaveCentral").AddComponent<SaveCentralManager>();
			});
		}

		/// <summary>
		/// Rex reaches the door's trigger.
		/// </summary>
		public static void EnterDoor(SaveDoorScript door)
		{
			// Fires the trigger enter directly between the door's WarpDoorScript collider and
			// Rex's body collider, so no physics step is needed.
			var rex = Object.FindObjectOfType<PlayerScript>();
			var trigger = door.GetComponentInChildren<WarpDoorScript>().GetComponent<Collider2D>();
			EngineHost.TriggerEnter(trigger, rex.bodyColliders.GetComponent<Collider2D>());
		}

		static SaveDoorScript BuildSaveDoor(int slot)
		{
			var go = new GameObject("SaveDoor" + slot);
			// The door stays inactive while its parts and fields are set and is turned on at the
			// end, so SaveDoorScript's Awake and OnEnable run with its fields filled.
			go.SetActive(false);
			var warp = Scenes.Child(go, "WarpDoor");
			warp.AddComponent<BoxCollider2D>();
			warp.AddComponent<ColliderDispatcher>();
			Scenes.Child(warp, "Label").AddComponent<TextMeshPro>();
			var warpDoor = warp.AddComponent<WarpDoorScript>();
			warpDoor.activeDoor = Scenes.Child(warp, "Active").AddComponent<tk2dSprite>();
			warpDoor.normalDoor = Scenes.Child(warp, "Normal").AddComponent<tk2dSprite>();
			warpDoor.lockedDoor = Scenes.Child(warp, "Locked").AddComponent<tk2dSprite>();

			var door = go.AddComponent<SaveDoorScript>();
			door.index = slot;
			door.emptyText = Scenes.Child(go, "Empty").AddComponent<TextMeshPro>();
			door.progressText = Scenes.Child(go, "Progress").AddComponent<TextMeshPro>();
			door.timeText = Scenes.Child(go, "Time").AddComponent<TextMeshPro>();
			door.easyLabel = Scenes.Child(go, "Easy");
			door.normalLabel = Scenes.Child(go, "Normal");
			door.deleteButton = Scenes.Child(go, "Delete").AddComponent<SimpleTouchControl>();
			door.newButton = Scenes.Child(go, "New").AddComponent<SimpleTouchControl>();
			go.SetActive(true);
			return door;
		}

		static UIButton Button(GameObject parent, string name)
		{
			// Each button gets a UIEventTrigger beside its UIButton, and NGUIHost.Click is given
			// the button's game object.
			var go = Scenes.Child(parent, name);
			go.AddComponent<UIEventTrigger>();
			return go.AddComponent<UIButton>();
		}

		static UIButton LabelledButton(GameObject parent, string name)
		{
			var button = Button(parent, name);
			Scenes.Child(button.gameObject, "Label").AddComponent<TextMeshPro>();
			return button;
		}
	}
}
