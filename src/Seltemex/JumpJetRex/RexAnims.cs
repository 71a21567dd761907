/*
 * Holds the sprite animation clip names used by the player states. It also maps a body animation
 * to its head animation, or to per-frame head data. Head clip names are the body name plus "Head".
 * Animations that show no separate head map to null, and any unlisted animation falls back to the
 * idle head.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Seltemex.JumpJetRex {
	public class RexAnims {
        public static string Jump = "RexJump";
        public static string JumpHz = "RexJumpHz";
        public static string JumpHzFast = "RexJumpHzFast";
        public static string Hover = "RexHover";
        public static string Rocket = "RexRocket";
        public static string Drop = "RexDrop";
        public static string Flip = "RexFlip";
        public static string Idle = "RexIdle";
        public static string IdleFast = "RexIdleFast";
        public static string Dash = "RexDash";
        public static string WarpIn = "RexWarpIn";
        public static string Victory = "RexVictory";
        public static string Chillin = "RexChillin";
        public static string WarpOut = "RexWarpOut";
        public static string Stasis = "RexStasis";
        public static string Zap = "RexZap";
        public static string Burn = "RexBurn";
        public static string Dead = "RexDead";
        public static string Pile = "RexPile";
        public static string PileBurnt = "RexPileBurnt";

        /// <summary>
        /// Looks up the clip name joined directly with the frame number, for example "RexDash" and
        /// 2 give "RexDash2". Returns null when that key is missing.
        /// </summary>
        public static RexHeads.State GetHeadState(string animation, int currentFrame) {
            if(RexHeads.frames.ContainsKey(animation + currentFrame)) {
                return RexHeads.frames[animation + currentFrame];
            }
            return null;
        }

        /// <summary>
        /// Examples: "RexDash" gives "RexDashHead", "RexRocket" is not listed and gives
        /// "RexIdleHead", and "RexZap" is in the hidden list and gives null. Both lists are rebuilt
        /// on every call.
        /// </summary>
        public static string GetHeadAnim(string animation) {
            var headAnim = Idle + "Head";
            var headAnimation = new List<string>{Dash, Dead, Idle, IdleFast, Drop, Jump, JumpHz, JumpHzFast};
            if(headAnimation.IndexOf(animation) != -1) {
                headAnim = animation + "Head";
            }
            var hiddenAnimation = new List<string>{Pile, PileBurnt, Burn, Zap, WarpIn, WarpOut, Chillin, Victory, Stasis};
            if(hiddenAnimation.IndexOf(animation) != -1) {
                headAnim = null;
            }
            return headAnim;
        }
    }
}
