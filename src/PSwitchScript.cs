/*
 * A switch that goes down when a kill-jets, flip or butt collider enters its trigger, or when the
 * current save already marks this level's switch as activated. Activating fires the activated
 * callback, stops listening for triggers, swaps to the down sprite, records the activation in the
 * save and saves. Reset puts it back up and listens again.
 */
using Seltemex.JumpJetRex;
using UnityEngine;
using System;

public class PSwitchScript : GameBehavior {
    public Transform upSprite;
    public Transform downSprite;

    // state
    bool isActive;

    // public
    public Action activated;

    void Start() {
        Collisions.triggerEnter += OnTriggerEntered;

        upSprite.gameObject.SetActive(true);
        downSprite.gameObject.SetActive(false);
    }

    void OnTriggerEntered(Collider2D obj) {
        if (obj.CompareTag(GameTags.KillJets) ||
            obj.CompareTag(GameTags.FlipCollider) ||
            obj.CompareTag(GameTags.ButtCollider)) {
                Activate();
        }
    }

    void Activate() {
        isActive = true;
        Dispatch(activated);
        // Unsubscribing here keeps further trigger hits from activating it again until Reset
        // subscribes once more.
        Collisions.triggerEnter -= OnTriggerEntered;

        upSprite.gameObject.SetActive(false);
        downSprite.gameObject.SetActive(true);

        if (GameManager != null) {
            AppManager.CurrentSave.ActivatePSwitch(GameManager.LevelData);
        }
        // Runs even without a GameManager, in which case nothing new is recorded before saving.
        AppManager.Save();
    }

    void Update() {
        // The isActive check stops the save lookup from reactivating the switch, and saving again,
        // on every later frame.
        if (isActive || GameManager == null) return;

        GameSaveApi data = AppManager.CurrentSave;
        if (data.IsPSwitchActivated(GameManager.LevelData)) {
            Activate();
        }
    }

    internal void Reset() {
        isActive = false;
        Collisions.triggerEnter += OnTriggerEntered;

        upSprite.gameObject.SetActive(true);
        downSprite.gameObject.SetActive(false);
    }
}
