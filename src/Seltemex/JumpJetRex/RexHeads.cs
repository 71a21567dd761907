/*
 * Tells the player renderer where and which head to draw for each body animation frame. The frames
 * table maps a frame sprite name to a State holding an x, y offset and a head image suffix.
 * GetSkinHead then joins a skin name with a suffix and falls back step by step to a sprite the
 * given tk2dSprite actually holds.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Seltemex.JumpJetRex {
    public class RexHeads {

        /// <summary>
        /// Head image suffixes; GetSkinHead prefixes them with a skin name to form a sprite name.
        /// </summary>
        public static string Idle = "HeadIdle";
        public static string Dash = "HeadDash";
        public static string Blink = "HeadBlink";
        public static string Victory = "HeadVictory";
        public static string Dead = "HeadDead";

        /// <summary>
        /// One frame's head placement: an x, y offset and the suffix of the head image to show.
        /// </summary>
        public class State {
            public int x;
            public int y;
            public string image;

            public State(int x, int y, string image) {
                this.x = x;
                this.y = y;
                this.image = image;
            }
        }
        
        /// <summary>
        /// Keyed by body frame sprite name. The RexIdleFast frames repeat the idle bob shifted by 2
        /// on x, and the RexFlip1 to RexFlip3 entries map to null, so any lookup must handle a null
        /// State.
        /// </summary>
        public static Dictionary<string, State> frames = new Dictionary<string, State> {
         	{ "RexIdle0", new State(0, 0, Idle) },
            { "RexIdle1", new State(0, 0, Idle) },
            { "RexIdle2", new State(0, -1, Idle) },
            { "RexIdle3", new State(0, -1, Idle) },
            { "RexIdle4", new State(0, 0, Blink) },
            { "RexIdle5", new State(0, 1, Blink) },
            { "RexIdle6", new State(0, 2, Idle) },
            { "RexIdle7", new State(0, 1, Idle) },
            { "RexIdle8", new State(0, 0, Idle) },
            { "RexIdle9", new State(0, 0, Idle) },
            { "RexIdle10", new State(0, -1, Idle) },
            { "RexIdle11", new State(0, -1, Idle) },
            { "RexIdle12", new State(0, 0, Idle) },
            { "RexIdle13", new State(0, 1, Idle) },
            { "RexIdle14", new State(0, 2, Idle) },
            { "RexIdle15", new State(0, 1, Idle) },

            { "RexIdleFast0", new State(2, -2, Idle) },
            { "RexIdleFast1", new State(2, -2, Idle) },
            { "RexIdleFast2", new State(2, -3, Idle) },
            { "RexIdleFast3", new State(2, -3, Idle) },
            { "RexIdleFast4", new State(2, -2, Idle) },
            { "RexIdleFast5", new State(2, -1, Idle) },
            { "RexIdleFast6", new State(2, 0, Idle) },
            { "RexIdleFast7", new State(2, -1, Idle) },
            { "RexIdleFast8", new State(2, -2, Idle) },
            { "RexIdleFast9", new State(2, -2, Idle) },
            { "RexIdleFast10", new State(2, -3, Idle) },
            { "RexIdleFast11", new State(2, -3, Idle) },
            { "RexIdleFast12", new State(2, -2, Idle) },
            { "RexIdleFast13", new State(2, -1, Idle) },
            { "RexIdleFast14", new State(2, 0, Idle) },
            { "RexIdleFast15", new State(2, -1, Idle) },

            { "RexJump0", new State(2, -5, Blink) },
            { "RexJump1", new State(-1, 6, Idle) },
            { "RexJump2", new State(1, 5, Idle) },

            { "RexJumpHzFast0", new State(5, 0, Idle)  },
            { "RexJumpHzFast1", new State(7, -1, Idle)  },
            { "RexJumpHzFast2", new State(5, -2, Idle)  },

            { "RexJumpHz0", new State(2, 0, Idle)  },
            { "RexJumpHz1", new State(3, 4, Idle)  },
            { "RexJumpHz2", new State(2, 0, Idle)  },

            { "RexDash0", new State(3, -9, Dash)  },
            { "RexDash1", new State(9, -9, Dash) },
            { "RexDash2", new State(7, -8, Dash)  },
            { "RexDash3", new State(8, -9, Dash)  },
            { "RexDash4", new State(8, -8, Dash)  },
            { "RexDrop0", new State(0, 1, Dash)  },
            { "RexDrop1", new State(0, 0, Dash)  },
            { "RexDrop2", new State(0, 0, Dash)  },
            { "RexDrop3", new State(0, 1, Dash)  },

            { "RexHover0", new State(0, 0, Idle)  },
            { "RexHover1", new State(0, 0, Idle)  },
            { "RexHover2", new State(0, -1, Idle)  },
            { "RexHover3", new State(0, -1, Idle)  },
            { "RexHover4", new State(0, 0, Idle)  },
            { "RexHover5", new State(0, 1, Idle)  },
            { "RexHover6", new State(0, 2, Idle)  },
            { "RexHover7", new State(0, 1, Idle)  },

            { "RexRocket0", new State(1, -2, Blink)  },
            { "RexRocket1", new State(1, -4, Blink)  },
            { "RexRocket2", new State(1, -5, Blink)  },
            { "RexRocket3", new State(1, -5, Blink)  },
            { "RexRocket4", new State(-2, 1, Dash)  },
            { "RexRocket5", new State(-1, 0, Dash)  },
            { "RexRocket6", new State(-1, 0, Dash)  },
            
            { "RexVictory0", new State(1, -1, Idle)  },
            { "RexVictory1", new State(2, -2, Idle)  },
            { "RexVictory2", new State(4, -2, Idle)  },
            { "RexVictory3", new State(3, -1, Victory)  },
            { "RexVictory4", new State(3, -2, Victory)  },
            { "RexVictory5", new State(3, -2, Victory)  },
           
            { "RexDead0", new State(2, -2, Dead)  },
            
            {"RexChillin0", new State(0, 0, Victory)},

            { "RexFlip0", new State(0, -3, Blink)  },
            { "RexFlip1", null },
            { "RexFlip2", null },
            { "RexFlip3", null }
        };

        /// <summary>
        /// Returns a head sprite name that the sprite holds, logging an error when even the skin's
        /// idle head is missing. Example: skin "Gold" asking for HeadVictory during a dash tries
        /// "GoldHeadVictory", then "GoldHeadBlink", then "GoldHeadIdle", then "RexHeadIdle".
        /// </summary>
        public static string GetSkinHead(string skinName, string headName, tk2dSprite sprite, string currentAnimation) {
            string imageName = skinName + headName;

            // A sprite id of 0 is treated as not found throughout this method.
            if(sprite.GetSpriteIdByName(imageName) != 0) {
                return imageName;
            }

            imageName = null;

            // Only the dead and dash animations try the skin's blink head before falling back to
            // idle.
            if(currentAnimation == RexAnims.Dead || currentAnimation == RexAnims.Dash) {
                imageName = skinName + "HeadBlink";
            } 

            // Reached when no blink head was tried or the skin lacks one.
            if(imageName == null || sprite.GetSpriteIdByName(imageName) == 0) {
                imageName = skinName + "HeadIdle";
                // Last resort is the base Rex idle head, not prefixed by the skin.
                if(sprite.GetSpriteIdByName(imageName) == 0) {
                    imageName = "RexHeadIdle";
                    Debug.LogError("[PlayerScript] Unable to find a skin for: " + skinName);
                }
            }

            return imageName;
        }

    }

}
