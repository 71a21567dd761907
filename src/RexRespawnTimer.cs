/*
 * Shows a countdown over a zombie player once it has left the walking-dead state, and hides it
 * when every player is dead. Each frame it colors the label from the skin and flips it with the
 * player's facing. When the delay runs out it turns zombie mode off and resets health.
 */
using TMPro;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using UnityEngine;

public class RexRespawnTimer : GameBehavior {
    private TextMeshPro label;

    private System.Text.StringBuilder stringBuilder;
    private PlayerScript player;

    private int respawnDelay = 5;

    private void Start() {
        player = GetComponentInParent<PlayerScript>();
        label = GetComponentInChildren<TextMeshPro>();
        stringBuilder = new System.Text.StringBuilder("10", 2);
    }

    private void Update() {
        bool visible = player.model.IsZombie && player.model.CurrentState != PlayerStateType.WalkingDead;

        if(AppManager.Players.AllDead) {
            visible = false;
        }

        label.gameObject.SetActive(visible);

        if(!visible) return;

        label.color = player.model.skin.body.top.mid1.c32;

        transform.localScale = new Vector3(player.IsFacingRight ? 1 : -1, 1, 1);

        // Seconds left are the delay minus the time since leaving walking-dead; e.g. exit at 12.0
        // and now 14.3 gives 5 − 2.3 = 2.7, shown as 3 by Ceil.
        float time = this.respawnDelay - (GameManager.Time - player.model.walkingDeadState.exitTime);

        if(time <= 0f) {
            player.api.EnableZombieMode(false);
            player.api.InitHealth();
        } else {
            // Clearing the length reuses the one builder made in Start rather than creating a new
            // one every frame.
            stringBuilder.Length = 0;
            label.text = stringBuilder.Append(Mathf.Ceil(time)).ToString();
        }
    }
}
