/*
 * Starts the Space Ball match with its target score. Whenever a listed net reports a goal, the
 * ball's owner gets one point, a sound plays and "+1" floats above that owner.
 */
using System.Collections.Generic;
using UnityEngine;

using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;


public class PvP_SpaceBallManager : GameBehavior {

    PvPGameManager manager;

    public List<SpaceNetScript> nets;
    public int targetScore = 3;

    void Awake() {
        manager = FindObjectOfType<PvPGameManager>();
    }

    void Start() {

        manager.StartGame("Space Ball", -1, targetScore);

        // Listen to whenever a goal is scored
        foreach(SpaceNetScript net in nets) {
            net.pointScored = OnPointScored;
        }
    }



    void OnPointScored(SpaceBallScript ball) {
        manager.AddPoints(ball.Owner, 1);

        Sounds.Play(Sounds.Fx_CollectRing);
        AppManager.Gui.Floaty("+1", ball.Owner.Pos + Vector3.up * 0.1f, 0.05f, ball.Sprite.color);
    }
}
