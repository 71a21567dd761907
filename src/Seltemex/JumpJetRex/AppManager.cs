using System.Collections;
using System.Collections.Generic;
using InControl;
using Seltemex.Libs;
using UnityEngine;

namespace Seltemex.JumpJetRex {
/// <summary>
/// The persistent boot object. Awake does the app's start-up (save, level table, device info,
/// input, players, settings) and finds the parts the app prefab holds among its children; the
/// rest of the game reaches them through the static members.
/// </summary>
public class AppManager : SingletonBehavior<AppManager> {

	public const string SaveFileName = "save.dat";
	public const uint SteamAppId = 480;

	// Build switches: nothing sets them in a normal build.
	public static bool enableDebugMode;
	public static bool enableArcadeMode;
	public static bool enableDemoMode;

	public static GameType gameType;

	#region Parts (found in Awake, except Camera which registers itself)
	public static CameraScript Camera;
	public static GuiManager Gui;
	public static PlayersManager Players;
	public static PaletteManager Palettes;
	public static global::DebugOptions DebugOptions;
	public static ScreenFader ScreenFader;
	#endregion

	public static InputSource MenuInputs;
	public static GameLevelsData GameLevels;
	public static DefaultSkinSet DefaultSkins;
	public static List<SkinHeadData> SkinHeads;
	public static string SaveDir;

	// Set on the app object (the prefab's values); Awake publishes them.
	public DefaultSkinSet defaultSkins;
	public List<SkinHeadData> skinHeads = new List<SkinHeadData> { new SkinHeadData(SkinHeadType.Rex) };

	static GameSaveApi currentSave;
	static Coroutine sleepRoutine;
	static float sleepTimeScale;

	#region Properties
	public static SaveData SaveData {
		get { return SaveFileManager.SaveData; }
		set { SaveFileManager.SaveData = value; }
	}

	public static AppSettings Settings {
		get { return SaveData != null ? SaveData.AppSettings : null; }
		set { SaveData.AppSettings = value; }
	}

	/// <summary>
	/// The slot at SaveData.currentSaveIndex, or null while that slot is empty.
	/// </summary>
	public static GameSaveApi CurrentSave {
		get {
			var data = SaveData;
			if (data == null || data.GameSaves == null || data.currentSaveIndex < 0 || data.currentSaveIndex >= data.GameSaves.Length) {
				return null;
			}
			var save = data.GameSaves[data.currentSaveIndex];
			if (save == null) {
				return null;
			}
			if (currentSave == null || currentSave.Data != save) {
				currentSave = new GameSaveApi(save);
			}
			return currentSave;
		}
	}

	public static float TimeScale {
		get { return Time.timeScale; }
		set { Time.timeScale = value; }
	}

	public static bool InvinciblePlayer {
		get { return DebugOptions != null && DebugOptions.invinciblePlayer; }
	}
	#endregion

	void Awake() {
		instance = this;
		DontDestroyOnLoad(gameObject);
		gameType = GameType.Platformer;
		sleepRoutine = null;
		currentSave = null;

		Gui = GetComponentInChildren<GuiManager>(true);
		Players = GetComponentInChildren<PlayersManager>(true);
		Palettes = GetComponentInChildren<PaletteManager>(true);
		DebugOptions = GetComponentInChildren<global::DebugOptions>(true);
		ScreenFader = GetComponentInChildren<ScreenFader>(true);

		DeviceUtils.Init();

		SaveDir = Application.persistentDataPath + "/";
		SaveFileManager.Init(SaveDir + SaveFileName);
		SaveFileManager.Load();
		// The highscore lists mark the player's own rows by this id.
		if (SteamManager.Initialized) {
			SaveData.steamId = SteamManager.SteamId;
		}

		GameLevels = new GameLevelsData();
		GameLevels.Load(Resources.Load<TextAsset>("LevelData"));

		Palettes.SetPalletteList(Palettes.palletteList ?? new ColorPalletteData[0]);
		if (defaultSkins == null) {
			defaultSkins = new DefaultSkinSet();
		}
		DefaultSkins = defaultSkins;
		SkinHeads = skinHeads;

		InputManager.AttachDevice(new UnityInputDevice(new KeyboardAndMouseProfile()));
		// No device: menus follow whichever device was used last.
		MenuInputs = new InputSource();
		Players.InitPlayers();

		// The title reads CurrentSave straight away, so a first start gets a slot here.
		VerifyCurrentSave();
		ApplySettings(SaveData.AppSettings, false);
		Debug.Log("[AppManager] Started.");
	}

	void Update() {
		SaveFileManager.Update();
	}

	#region Main API
	public static void LoadLevel(string levelName) {
		Debug.Log("[AppManager] LoadLevel " + levelName);
		Application.LoadLevel(levelName);
	}

	public static void Save() {
		SaveFileManager.Save();
	}

	public static void ClearSaves() {
		SaveFileManager.Clear();
	}

	/// <summary>
	/// An empty current slot gets a new Adventure game, so code that reads CurrentSave always has
	/// one.
	/// </summary>
	public static void VerifyCurrentSave() {
		var data = SaveData;
		if (data.currentSaveIndex < 0 || data.currentSaveIndex >= data.GameSaves.Length) {
			data.currentSaveIndex = 0;
		}
		if (data.GameSaves[data.currentSaveIndex] == null) {
			data.NewGame(GameModes.Adventure, data.currentSaveIndex, GameDifficulty.Hard);
		}
	}

	/// <summary>
	/// Makes the given settings the app's and puts them into effect: volumes, screen mode and
	/// resolution. The flag saves them as well.
	/// </summary>
	public static void ApplySettings(AppSettings settings, bool save) {
		SaveData.AppSettings = settings;
		Sounds.FxMaster = settings.fxVolume;
		Sounds.MusicMaster = settings.musicVolume;
		if (settings.screenWidth > 0 && settings.screenHeight > 0) {
			Screen.SetResolution(settings.screenWidth, settings.screenHeight, settings.isFullscreen);
		} else {
			// No resolution chosen yet: the screen keeps its own, which the settings menu then shows.
			Screen.fullScreen = settings.isFullscreen;
			settings.screenWidth = Screen.width;
			settings.screenHeight = Screen.height;
		}
		if (save) {
			Save();
		}
	}

	/// <summary>
	/// A hit-stop: time stands still for the given real seconds, then runs at the scale it had.
	/// A second call while one runs extends it.
	/// </summary>
	public static void Sleep(float seconds) {
		if (sleepRoutine != null) {
			Instance.StopCoroutine(sleepRoutine);
		} else {
			sleepTimeScale = TimeScale;
		}
		TimeScale = 0;
		sleepRoutine = Instance.StartCoroutine(_Sleep(seconds));
	}

	static IEnumerator _Sleep(float seconds) {
		yield return CoroutineUtils.WaitForRealSeconds(seconds);
		sleepRoutine = null;
		TimeScale = sleepTimeScale;
	}

	public static void Quit() {
		Save();
		Application.Quit();
	}
	#endregion
}
}
