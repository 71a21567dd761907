/*
 * A door that warps all players to another door in the same level. It registers with the game
 * manager, replays the checkpoint idle animation every two seconds, and locks its WarpDoorScript
 * when no target is set. A warp fades to black, moves the camera and players to the target,
 * reports the target door through triggered, then fades back and gives input back to the players.
 */
using Seltemex.JumpJetRex;
using UnityEngine;
using System;

namespace Seltemex.JumpJetRex {
public class InLevelWarpDoorScript : GameBehavior {
    public Transform warpInPos;
    public Transform warpTarget;
    public tk2dSpriteAnimator checkpointSprite;
    public tk2dClippedSprite checkpointActiveSprite;

    WarpDoorScript warpDoor;
    bool isWarping;

    // public
    public Action<InLevelWarpDoorScript> triggered;

    void Start() {
        warpDoor = GetComponentInChildren<WarpDoorScript>();
        warpDoor.SetText("???");
        warpDoor.warpTriggered += OnWarpTriggered;

        GameManager.api.RegisterWarpDoor(this);

        IsCheckpointActive = false;
        StartCoroutine(_IdleCheckpoint());

        // lock?
        if (!warpTarget) {
            warpDoor.IsLocked = true;
        }
    }

    System.Collections.IEnumerator _IdleCheckpoint() {
        while (true) {
            checkpointSprite.Play("CheckpointIdle");
            yield return new WaitForSeconds(2.0f);
        }
    }

    void OnWarpTriggered() {
        // isWarping drops repeat triggers until the fade back has finished.
        if (isWarping || !warpTarget) return;

        isWarping = true;

        AppManager.Players.DisableInputs = true;
        AppManager.ScreenFader.FadeToBlack(0.35f, () => {
            MovePlayersToTarget();
            // Passes the target's InLevelWarpDoorScript, which is null if the target has none in
            // its parents.
            Dispatch(triggered, warpTarget.GetComponentInParent<InLevelWarpDoorScript>());

            AppManager.Players.Alpha = 1;

            AppManager.ScreenFader.FadeFromBlack(0.35f, () => {
                isWarping = false;
                AppManager.Players.DisableInputs = false;
                AppManager.Players.Disable(false);
            });
        });
    }

    void MovePlayersToTarget() {
        // The arrival point is the target's position plus this door's own warpInPos offset.
        Vector3 warpPos = warpTarget.transform.position + warpInPos.localPosition;
        AppManager.Camera.MoveToPosition(warpPos);

        Vector3 targetStartPos = warpPos + GameManager.warpInOffset;
        var players = AppManager.Players.instances;
        for (int i = 0; i < players.Count; i++) {
            // Skipped entries still use up their index, so the offsets applied to later players
            // stay the same.
            if (!players[i]) continue;

            const float width = 0.1f;
            const float height = 0.3f;
            // The offsets add up along the loop: player 0 at -0.05, player 1 at +0.05, player 2
            // above player 1, player 3 above player 0.
            if (i == 0) targetStartPos.x -= width * 0.5f;
            if (i == 1) targetStartPos.x += width;

            if (i == 2) targetStartPos.y += height;

            if (i == 3) targetStartPos.x -= width;

            players[i].Pos = targetStartPos;
        }
    }

    public bool IsCheckpointActive {
        // Write-only; Start sets it to false.
        set { checkpointActiveSprite.gameObject.SetActive(value); }
    }
}
}
