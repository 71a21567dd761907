/*
 * Registers itself as the asteroid level's active core on Awake, and arms any active star bomb
 * that enters its trigger while ignoring players.
 */
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using UnityEngine;

public class AsteroidCoreScript : GameBehavior
{
    StarBombScript starBomb;

    void Awake()
    {
        AsteroidLevelManager.activeCore = this;
    }

    void Start()
    {
        // Assignment replaces any handler already set on this dispatcher rather than adding to it.
        Collisions.triggerEnter =
            (col) =>
            {
                PlayerScript player = col.GetComponentInParent<PlayerScript>();
                if (player)
                    return;

                starBomb = col.GetComponentInParent<StarBombScript>();
                if (starBomb && starBomb.state == StarBombScript.State.Active)
                {
                    starBomb.ArmBomb(this);
                }
            };
    }
}
