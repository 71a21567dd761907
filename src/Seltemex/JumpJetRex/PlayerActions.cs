/*
 * Groups the callback delegates for player events such as stasis, warps, death, jumps, kills and
 * head bumps; each receives the player, and killed also a GameObject.
 */
using Seltemex.JumpJetRex.Player;
using UnityEngine;

namespace Seltemex.JumpJetRex {

public class PlayerActions {
    public System.Action<PlayerScript> stasisCompleted;
    public System.Action<PlayerScript> warpOutCompleted;
    public System.Action<PlayerScript> warpInCompleted;
    public System.Action<PlayerScript> deathAnimCompleted;
    public System.Action<PlayerScript> jumpActivated;
    public System.Action<PlayerScript, UnityEngine.GameObject> killed;
    public System.Action<PlayerScript> hitWallWithHead;
    public System.Action<PlayerScript> updateCompleted;

    /// <summary>
    /// Nulls all eight delegates, dropping every subscriber; killed is set on its own line because
    /// its type differs.
    /// </summary>
    internal void ClearAll() {
        jumpActivated = hitWallWithHead = updateCompleted = deathAnimCompleted = stasisCompleted = warpOutCompleted = warpInCompleted = null;
        killed = null;
    }
}

} // End of namespace
