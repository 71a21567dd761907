/*
 * Starts the Territories match with the inspector's round time and target score, both 60 by
 * default.
 */
using UnityEngine;

using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;

public class PvP_TerritoriesManager : MonoBehaviour {
    PvPGameManager manager;

    public int roundTime = 60;
    public int targetScore = 60;

    void Awake() {
        manager = FindObjectOfType<PvPGameManager>();
    }

    void Start() {
        manager.StartGame("Territories", roundTime, targetScore);
    }

    
}
