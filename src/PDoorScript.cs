/*
 * Shows a door closed until the current save marks this level's P switch as activated, then swaps
 * to the open sprite; Update polls the save every frame until then.
 */
using Seltemex.JumpJetRex;
using UnityEngine;

public class PDoorScript : GameBehavior {
    public Transform closedSprite;
    public Transform openSprite;

    bool isOpen;

    void Start() {
        closedSprite.gameObject.SetActive(true);
        openSprite.gameObject.SetActive(false);
    }

    void Update() {
        if (isOpen) return;

        GameSaveApi data = AppManager.CurrentSave;
        if (data.IsPSwitchActivated(GameManager.LevelData)) {
            Open();
        }
    }

    internal void Open() {
        isOpen = true;

        closedSprite.gameObject.SetActive(false);
        openSprite.gameObject.SetActive(true);
    }
}
