/*
 * Presents one save slot, chosen by index, as a door. Start reads the slot and fills the mode,
 * play time and difficulty labels. Update, while the door is active and no chooser is open, shows
 * either the delete or the new-game button and maps the player's input to them. A new game goes
 * from the mode chooser to the difficulty chooser, writes a fresh save into this slot and starts
 * it. Deleting clears the slot after confirmation. StartGame runs once, stores the slot as
 * current, saves and warps.
 */
using Seltemex.Sound;
using UnityEngine;
using Seltemex.JumpJetRex;
using Seltemex.Libs;

public class SaveDoorScript : GameBehavior {
  public int index;
  public TMPro.TextMeshPro emptyText;
  public TMPro.TextMeshPro progressText;
  public TMPro.TextMeshPro timeText;
  public GameObject easyLabel;
  public GameObject normalLabel;

  private GameSaveData saveFile;
  private WarpDoorScript warpDoor;

  public SimpleTouchControl deleteButton;
  public SimpleTouchControl newButton;

  bool isStarting;

  /// <summary>
  /// warpDoor is looked up in Awake because Start subscribes to it and Update and the button
  /// handlers use its active player.
  /// </summary>
  void Awake() {
    warpDoor = GetComponentInChildren<WarpDoorScript>();
  }

  void Start() {
    // An index past the end of GameSaves leaves saveFile null, and the door shows as an empty
    // slot.
    if (index < AppManager.SaveData.GameSaves.Length) {
      saveFile = AppManager.SaveData.GameSaves[index];
    }

    warpDoor.warpTriggered += () => StartGame(false);
    deleteButton.TouchStarted = OnDeletePressed;
    newButton.TouchStarted = OnNewGamePressed;

    ShowProgressText(saveFile != null);

    if (saveFile != null) {
      if (saveFile.gameMode == GameModes.Adventure)
        progressText.text = Language.Get("ADVENTURE TITLE SHORT",progressText);
      else if (saveFile.gameMode == GameModes.RageQuitRex)
        progressText.text = Language.Get("RAGE QUIT REX TITLE", progressText);
      else if (saveFile.gameMode == GameModes.SpeedRun)
        progressText.text = Language.Get("SPEEDRUN TITLE", progressText);

      // Whole hours are written as two digits before the ":mm:ss" part, e.g. 3725 seconds gives
      // "01" for the hours.
      timeText.text = ((int)(saveFile.stats.totalTimeInGame / 3600)).ToString("00") + GameUtils.FormatTime(saveFile.stats.totalTimeInGame, ":mm:ss");

      easyLabel.SetActive(saveFile.difficulty == GameDifficulty.Easy);
      // GameDifficulty.Hard is the mode shown with the normal label.
      normalLabel.SetActive(saveFile.difficulty == GameDifficulty.Hard);
    }
  }

  void OnNewGamePressed() {
    warpDoor.activePlayer.api.Disable(true);
    var gui = AppManager.Gui.ShowNGUI<NGUI_GameModeChooserGui>(true, true);
    gui.closed = () => warpDoor.activePlayer.api.Disable(false);
    gui.confirmed = (mode) => ShowDifficultyChooser(mode);
  }

  void ShowDifficultyChooser(GameModes mode) {
    var chooser = AppManager.Gui.ShowNGUI<NGUI_GameDifficultyChooser>(true, true);
    chooser.SetGameMode(mode);
    chooser.easyClicked = () => {
      // NewGame writes the new save into this door's slot, so StartGame then loads it through
      // currentSaveIndex.
      AppManager.SaveData.NewGame(mode, index, GameDifficulty.Easy);
      StartGame(true);
    };

    chooser.normalClicked = () => {
      AppManager.SaveData.NewGame(mode, index, GameDifficulty.Hard);
      StartGame(true);
    };
  }

  void OnDeletePressed() {
    warpDoor.activePlayer.api.Disable(true);
    var gui = AppManager.Gui.MessageDialog("DELETE CONFIRM DESC", "DELETE CONFIRM TITLE", true);
    gui.ShowButtons(MessageDialogType.OkCancel);
    gui.closed = () => warpDoor.activePlayer.api.Disable(false);
    gui.confirmed = () => {
      // The slot is cleared in both the save data and the local field, so Update switches this
      // door to the new-game button.
      AppManager.SaveData.GameSaves[index] = null;
      AppManager.Save();
      saveFile = null;
      warpDoor.activePlayer.api.ResetInputState();
      ShowProgressText(false);
    };
  }

  void ShowProgressText(bool value) {
    emptyText.gameObject.SetActive(!value);
    progressText.gameObject.SetActive(value);
    if (value) {
      // The true branch reads saveFile, so it must only be taken when a save is loaded.
      easyLabel.SetActive(saveFile.difficulty == GameDifficulty.Easy);
      normalLabel.SetActive(saveFile.difficulty == GameDifficulty.Hard);
    } else {
      easyLabel.SetActive(false);
      normalLabel.SetActive(false);
    }
  }
  void Update() {
    if (isStarting) {
      return;
    }

    // While either chooser is open, the buttons are left as they are and no input is read, so the
    // chooser's own input is not also handled by the door.
    if (AppManager.Gui.ActiveGui is NGUI_GameModeChooserGui || AppManager.Gui.ActiveGui is NGUI_GameDifficultyChooser) {
      return;
    }

    if (warpDoor.IsActive) {
      var input = warpDoor.activePlayer.inputSource;
      if (saveFile != null) {
        deleteButton.gameObject.SetActive(true);
        newButton.gameObject.SetActive(false);
        // With a save, the drop input deletes and the open input continues; an empty slot treats
        // both ok and open as new game.
        if (input.WasDropPressed) {
          OnDeletePressed();
        }
        if (input.wasOpenPressed) {
          StartGame(false);
        }
      } else {
        deleteButton.gameObject.SetActive(false);
        newButton.gameObject.SetActive(true);
        if (input.WasOkPressed || input.wasOpenPressed) {
          OnNewGamePressed();
        }
      }
    }
  }

  public void StartGame(bool newSave) {
    // isStarting also stops Update, so the door neither reacts to input nor warps twice once a
    // start has begun.
    if (isStarting) {
      return;
    }
    isStarting = true;
    AppManager.SaveData.currentSaveIndex = index;
    if (newSave) {
      var skin = warpDoor.activePlayer.model.skin;
      // A new save gets the player's current skin for free.
      AppManager.CurrentSave.PurchaseSkin(skin, forFree: true);
    }
    AppManager.Save();
    AppManager.Gui.Close();
    if (GameManager.IsCoop) {
      warpDoor.Warp(LevelNames.PlayerSelect);
    } else {
      warpDoor.Warp(LevelNames.RexsRoom);
    }
  }
}
