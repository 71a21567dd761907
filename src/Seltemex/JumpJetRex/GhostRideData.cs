/*
 * Serializable record of one ghost run: recorder identity, scene, difficulty (Hard unless set),
 * seed, skin, finish time and the timed snapshots.
 */
using UnityEngine;
using System.Collections.Generic;
using FullSerializer;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;

namespace Seltemex.JumpJetRex
{
    [fsObject]
    [System.Serializable]
    public class GhostRideData
    {
        public ulong steamId;
        public string sceneName;
        public string userName;
        public float finishTime;
        public int seed;
        public PlayerSkin skin;
        public GameDifficulty difficulty = GameDifficulty.Hard;
        public List<GhostState> states = new List<GhostState>();

        /// <summary>
        /// Matches on user name only, not on steamId.
        /// </summary>
        public bool IsMe
        {
            get
            {
                return SteamManager.UserName == userName;
            }
        }
    }
}
