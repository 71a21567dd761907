using UnityEngine;

namespace Seltemex.JumpJetRex {
/// <summary>
/// Main menu: Start or Escape opens the title pause (settings, quit); while it waits for the start
/// press, OK starts player 1's single-player game in the save-slot room.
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

	bool isStarting;

	void Start() {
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
			isStarting = true;
			AppManager.gameType = GameType.Platformer;
			Sounds.Play(Sounds.Fx_StartChime);
			AppManager.ScreenFader.FadeToBlack(0.5f, () => AppManager.LoadLevel(saveRoomScene));
		}
	}
}
}
