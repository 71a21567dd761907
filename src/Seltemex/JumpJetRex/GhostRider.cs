/*
 * Plays back a GhostRideData as a faded copy of the player, timed against the game clock. StartRun
 * must run before Update. It creates a ghost-mode player child on first use, applies the skin,
 * hides the copy and places it at the first snapshot. It also labels the copy with the recorder's
 * name. Each Update fades the ghost by distance to player1, finds the snapshot matching the clock
 * minus startDelay and eases toward it. Once the clock passes the last snapshot, the rider
 * destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;
using Seltemex.JumpJetRex.Player;
using TMPro;

namespace Seltemex.JumpJetRex
{
    public class GhostRider : GameBehavior
    {
        public TextMeshPro ghostNameText;

        [HideInInspector]
        public PlayerScript player;

        [HideInInspector]
        public int frameCount;

        public GhostRideData runData;
        List<GhostState> states;
        int stateIndex = 0;
        float startDelay;

        void Start()
        {
            // The label stays hidden until Update has applied a snapshot past index 0.
            ghostNameText.gameObject.SetActive(false);
        }

        public void StartRun(GhostRideData runData, float startDelay = 0)
        {
            this.runData = runData;
            this.states = runData.states;
            this.startDelay = startDelay;

            // The ghost player is created once and reused by later StartRun calls.
            if (player == null)
            {
                player = AppManager.Players.InstantiateRex();
                player.transform.parent = transform;
                player.gameObject.name = "Player";
                player.api.EnableGhostMode();
            }

            if (runData.skin != null)
            {
                player.api.SetSkin(runData.skin);
            }
            player.api.SetVisible(false);

            if (states.Count > 0)
            {
                player.transform.position = new Vector2(states[0].posX, states[0].posY);
            }

            // Falls back to GhostRider when no name was recorded; the local user's own run is
            // relabelled below.
            ghostNameText.text = runData.userName ?? "GhostRider";
            ghostNameText.transform.parent = transform;

            if (runData.userName == SteamManager.UserName)
            {
                ghostNameText.text = Language.Get("YOUR BEST", ghostNameText);
            }
        }

        public void ForceUpdate()
        {
            Update();
        }

        void Update()
        {
            // Ghost will fade away if player gets close.
            var player1 = GameManager.player1;
            var dist = Vector2.Distance(this.player.Pos, player1.Pos);
            // Distance becomes alpha: 0.6 units away gives 0.6, closer than 0.2 stays at 0.2, and
            // 1 unit or more is opaque. The label never drops below 0.5.
            this.player.api.Alpha = Mathf.Clamp(dist, 0.2f, 1);

            var textAlpha = Mathf.Clamp(dist, 0.5f, 1);
            ghostNameText.color = new Color(ghostNameText.color.r, ghostNameText.color.g, ghostNameText.color.b, textAlpha);

            if (stateIndex > 0 && !ghostNameText.gameObject.activeSelf)
            {
                ghostNameText.gameObject.SetActive(true);
            }

            // Time is measured from the ghost's own start, so during startDelay the lookup returns
            // 0.
            int newStateIndex = GetStateAtTime(GameManager.ClockTime - startDelay);

            // Index 0 means not started or holding at the end, so the first snapshot is never
            // applied here; StartRun already placed the ghost there.
            if (newStateIndex > 0 && runData.states.Count > 0 && newStateIndex < runData.states.Count)
            {
                if (GameManager.DeltaClockTime > 0)
                {
                    stateIndex = newStateIndex;
                    ApplyState(stateIndex);
                }
                else
                {
                    // While the clock is stopped, the ghost keeps its position and its animator is
                    // stopped.
                    player.animator.Stop();
                }

                //Hide ghost when fading out in dungeons.
                if (player.model.IsWarping || player.model.IsInStasis || !player.model.IsAlive)
                {
                    player.api.SetVisible(false);
                }
                else
                {
                    player.api.SetVisible(true);
                }

                ghostNameText.transform.position = player.transform.position + new Vector3(0, 0.2f, 0);
            }
            else if (newStateIndex == -1)
            {
                // A result of -1 means the clock has passed the last snapshot, so the rider
                // removes itself and its player.
                Destroy();
            }
        }

        public void Destroy()
        {
            ghostNameText.text = string.Empty;
            Destroy(player.gameObject);
            Destroy(gameObject);
        }

        int GetStateAtTime(float clockTime)
        {
            if (stateIndex >= states.Count)
            {
                return 0; //We are at the end, just stay still...
            }
            else if (clockTime < 0)
            {
                return 0; //Ghost hasn't started yet...
            }

            try
            {
                var currState = states[stateIndex];
                // If the current snapshot is still at or ahead of the clock, the ghost holds there
                // instead of rescanning.
                if (currState.clockTime >= clockTime)
                {
                    return stateIndex; //Fast replay? OR We're in bullet time?
                }
                
                // Otherwise scans from the start for the first snapshot at or after the clock:
                // with times 1.00, 1.03 and 1.07, a clock of 1.05 gives index 2.
                for (int i = 0, n = states.Count; i < n; i++)
                {
                    if (states[i].clockTime >= clockTime)
                    {
                        return i;
                    }
                }
            }
            catch (System.Exception e)
            {
                Debug.Log(e.StackTrace);
            }

            //Ghost run is finished...
            return -1;
        }

        void ApplyState(int index)
        {
            try
            {
                var state = runData.states[index];

                //Apply the new states
                this.player.gameObject.SetActive(!state.blockPlayback);
                this.ghostNameText.gameObject.SetActive(!state.blockPlayback);

                var newPos = new Vector3(state.posX, state.posY, 0);

                //Move the ghost part of the way towards the new position...
                var delta = (newPos - player.Pos);
                // Each applied update closes 35% of the remaining gap, so a 1 unit gap shrinks to
                // 0.65 and then to about 0.42.
                player.transform.position = player.Pos + delta * 0.35f;

                player.bodyColliders.transform.eulerAngles = new Vector3(0, 0, state.rotZ);

                //Sync State
                player.model.ghostState = state.stateType;
                player.model.currentHzBoost = state.hzBoost;
                player.model.currentVtBoost = state.vtBoost;

                //Only play new animations...
                if (state.animation != null && state.animation != player.model.currentAnimation)
                {
                    // A null animation means the recorder stored no change, so the current
                    // animation keeps playing.
                    player.api.PlayAnimation(state.animation, false, 0);
                }

                // Flips only when the recorded facing differs from the current one.
                if (player.IsFacingRight != state.isFacingRight)
                {
                    player.FlipX();
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.StackTrace);
            }
        }
    }
}
