using System;
using System.IO;
using System.Reflection;
using Seltemex.JumpJetRex;
using UnityEngine;

/// <summary>
/// The host's part: builds the app object and the main menu as the app prefab and the scene
/// would hold them (the other scenes hold only their camera), then runs one frame per line of
/// standard input with the keys it names held (KeyCode names separated by spaces; an empty line
/// holds none), or, for a line "click Name", clicks the named button with the mouse.
/// </summary>
static class Program
{
	const float SecondsAfterInput = 3;
	const string SaveRoom = "SaveRoom";

	static void Main()
	{
		EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-example-save");
		Directory.CreateDirectory(EngineHost.PersistentDataPath);

		foreach (FieldInfo field in typeof(LevelNames).GetFields()) {
			EngineHost.RegisterScene((string)field.GetValue(null), BuildCamera);
		}
		EngineHost.RegisterScene(SaveRoom, BuildCamera);
		EngineHost.RegisterScene(LevelNames.MainMenu, BuildMainMenu);

		// The first scene, where the app boots, holds only its camera.
		BuildCamera();
		BuildApp();
		Application.LoadLevel(LevelNames.MainMenu);
		// The load takes place at the end of this frame: input starts on the main menu.
		EngineHost.Step();

		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null) {
			EngineHost.ReleaseAll();
			if (line.StartsWith("click ")) {
				string name = line.Substring(6).Trim();
				UIButton button = Array.Find(UnityEngine.Object.FindObjectsOfType<UIButton>(), b => b.name == name);
				if (button != null) {
					NGUIHost.Click(button.gameObject);
				} else {
					Console.WriteLine("No button on screen: " + name);
				}
			} else {
				foreach (string name in line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) {
					KeyCode key;
					if (Enum.TryParse(name, out key)) {
						EngineHost.Press(key);
					} else {
						Console.WriteLine("Unknown key: " + name);
					}
				}
			}
			EngineHost.Step();
		}
		EngineHost.ReleaseAll();
		if (!EngineHost.QuitRequested) {
			EngineHost.Run(SecondsAfterInput);
		}
		Console.WriteLine("Scene: " + Application.loadedLevelName);
	}

	/// <summary>
	/// The app prefab: AppManager with its parts as children.
	/// </summary>
	static void BuildApp()
	{
		var app = new GameObject("App");
		app.SetActive(false);

		var gui = Child(app, "Gui").AddComponent<GuiManager>();
		Child(gui.gameObject, "UI Root").AddComponent<UIRoot>();
		gui.nguiAtlas = Child(gui.gameObject, "Atlas").AddComponent<UIAtlas>();
		gui.underlay = Child(gui.gameObject, "Underlay");
		gui.underlay.SetActive(false);
		var pause = Child(gui.gameObject, "TitlePause");
		pause.SetActive(false);
		pause.AddComponent<UIPanel>();
		var pauseScreen = pause.AddComponent<NGUI_TitlePause>();
		pauseScreen.settingsButton = Child(pause, "Settings").AddComponent<UIButton>();
		pauseScreen.quitDesktopButton = Child(pause, "Quit").AddComponent<UIButton>();
		pauseScreen.backButton = Child(pause, "Back").AddComponent<UIButton>();

		Child(app, "Players").AddComponent<PlayersManager>();
		Child(app, "Palettes").AddComponent<PaletteManager>();
		Child(app, "DebugOptions").AddComponent<DebugOptions>();
		var fader = Child(app, "ScreenFader");
		fader.AddComponent<tk2dSprite>();
		fader.AddComponent<ScreenFader>();

		app.AddComponent<AppManager>();
		app.SetActive(true);
	}

	/// <summary>
	/// The scene's game camera, pixel-perfect; it registers as AppManager.Camera.
	/// </summary>
	static void BuildCamera()
	{
		var camera = new GameObject("GameCamera");
		camera.SetActive(false);
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioListener>();
		camera.AddComponent<PixelPerfectCamera>();
		camera.AddComponent<CameraScript>();
		camera.SetActive(true);
	}

	/// <summary>
	/// The main menu scene: the camera, the menu with its buttons for each game type.
	/// </summary>
	static void BuildMainMenu()
	{
		BuildCamera();
		var menu = new GameObject("MainMenu");
		menu.SetActive(false);
		var manager = menu.AddComponent<MainMenuManager>();
		manager.saveRoomScene = SaveRoom;
		manager.singlePlayerButton = Child(menu, "SinglePlayer").AddComponent<UIButton>();
		manager.coopButton = Child(menu, "Coop").AddComponent<UIButton>();
		manager.versusButton = Child(menu, "Versus").AddComponent<UIButton>();
		manager.raceButton = Child(menu, "Race").AddComponent<UIButton>();
		menu.SetActive(true);
	}

	static GameObject Child(GameObject parent, string name)
	{
		var child = new GameObject(name);
		child.transform.SetParent(parent.transform);
		return child;
	}
}
