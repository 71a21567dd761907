using UnityEngine;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;

/// <summary>
/// Death Match: each kill by a shot is worth one point to the shot's owner, with no time limit and
/// a 25-point target by default.
/// </summary>
public class PvP_DeathMatchManager : MonoBehaviour {

    PvPGameManager manager;

    public int targetScore = 25;

    void Awake() {
        manager = FindObjectOfType<PvPGameManager>();
    }

    void Start() {
        manager.StartGame("Death Match", -1, targetScore);

        foreach(PlayerScript player in AppManager.Players.instances) {
            // Listen to every players death so that we can give points to whoever kills them
            player.actions.killed += (_player, killer) => {

                // If the player was killed by a shot then that shot's object will be set as the killer
                JetshotScript shot = killer ? killer.GetComponentInParent<JetshotScript>() : null;
               
                // If we have a shot that has an owner then this player was killed by a person and
                // we should award the killer a frag
                if(shot) {
                    // A shot without an owner would be passed on to AddPoints as null.
                    manager.AddPoints(shot.owner, 1);
                } else {
                    // Otherwise it was a hazzard or the floor and we should not award any points
                }
            };
        }
    }
}
