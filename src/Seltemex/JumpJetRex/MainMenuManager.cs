using UnityEngine;

namespace Seltemex.JumpJetRex {
/// <summary>
/// Main menu: Start or Escape opens the title pause (settings, quit); while it waits for the start
/// press, OK shows the menu's buttons. Single player and co-op go to the save-slot room, versus and
/// race to the Player Select room.
/// </summary>
public class MainMenuManager : GameBehavior {

	/// <summary>
	/// True until the start press; set again to send the menu back to its press-start screen.
	/// </summary>
	public static bool waitingForStartPress = true;

	/// <summary>
	/// The save-slot room's scene.
	/// </summary>
	public string saveRoomScene;

	public UIButton singlePlayerButton;
	public UIButton coopButton;
	public UIButton versusButton;
	public UIButton raceButton;

	bool isStarting;

	void Start() {
		EventDelegate.Add(singlePlayerButton.onClick, () => StartGame(GameType.Platformer, saveRoomScene));
		EventDelegate.Add(coopButton.onClick, () => StartGame(GameType.Coop, saveRoomScene));
		EventDelegate.Add(versusButton.onClick, () => StartGame(GameType.PvP, LevelNames.PlayerSelect));
		EventDelegate.Add(raceButton.onClick, () => StartGame(GameType.Racing, LevelNames.PlayerSelect));
		ShowButtons(!waitingForStartPress);
		AppManager.ScreenFader.FadeFromBlack();
	}

	void Update() {
		if (isStarting || AppManager.Gui.ActiveGui != null) {
			return;
		}
		if (AppManager.MenuInputs.WasStartPressed || Input.GetKeyDown(KeyCode.Escape)) {
			AppManager.Gui.ShowNGUI<NGUI_TitlePause>();
		} else if (waitingForStartPress && AppManager.MenuInputs.WasOkPressed) {
			waitingForStartPress = false;
			ShowButtons(true);
		}
	}

	void ShowButtons(bool value) {
		singlePlayerButton.gameObject.SetActive(value);
		coopButton.gameObject.SetActive(value);
		versusButton.gameObject.SetActive(value);
		raceButton.gameObject.SetActive(value);
	}

	void StartGame(GameType type, string scene) {
		if (isStarting) {
			return;
		}
		isStarting = true;
		AppManager.gameType = type;
		Sounds.Play(Sounds.Fx_StartChime);
		AppManager.ScreenFader.FadeToBlack(0.5f, () => AppManager.LoadLevel(scene));
	}
}
}
