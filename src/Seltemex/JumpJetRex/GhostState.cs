/*
 * One timed snapshot of the recorded player: position, body rotation, boosts, facing, state, input
 * and clock time. The animation is null when it matched the previous snapshot's stored value.
 */
using UnityEngine;
using Seltemex.JumpJetRex.Player;
using FullSerializer;

namespace Seltemex.JumpJetRex
{
    [fsObject]
    [System.Serializable]
    public struct GhostState
    {
        public float posX;
        public float posY;
        public int hzBoost;
        public int vtBoost;
        public float rotZ;
        public float clockTime;
        public string animation;
        public bool blockPlayback;
        public bool isFacingRight;
        public bool isAlive;
        public PlayerStateType stateType;
        public PlayerInputState inputState;
    }
}
