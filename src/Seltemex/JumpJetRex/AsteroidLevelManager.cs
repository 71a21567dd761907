/*
 * Runs the asteroid level's countdown: a star count, filled from the save's collected stars,
 * drains each frame and is mirrored onto the star bomb, whose exploded event calls OnExplosion.
 * Start hooks camera, player-stasis, explosion and exit-ship events, so all referenced objects
 * must be assigned by then. The count drains faster once the bomb is locked in the core, each beep
 * pulses the counter, and the exit ship works only while the bomb is armed.
 */
using UnityEngine;
using TMPro;
using Seltemex.Libs;
using DG.Tweening;

namespace Seltemex.JumpJetRex
{
    public class AsteroidLevelManager : GameBehavior
    {
        public StarBombScript starBomb;
        public TextMeshPro starText;
        public TextMeshPro plantBombText;
        public TextMeshPro escapeText;
        public Transform darknessStartPt;
        public ExitShipScript exitShip;

        public Color warning0;
        public Color warning1;
        public Color warning2;
        public Color warning3;
        public Color warning4;

        /// <summary>
        /// Set by the core's Awake; read here only by the debug teleport.
        /// </summary>
        public static AsteroidCoreScript activeCore;

        float starCount;

        /// <summary>
        /// Setting writes the same value into the star bomb so both stay in step.
        /// </summary>
        float StarCount
        {
            get
            {
                return starCount;
            }
            set
            {
                starCount = starBomb.starCount = value;
            }
        }

        void Start()
        {
            AppManager.Camera.updateCompleted += OnCameraUpdate;
            GameManager.player1.actions.stasisCompleted += OnPlayerExitStasis;

            starBomb.exploded += OnExplosion;

            exitShip.enabled = false;
            exitShip.exitingLevel += OnExitingInShip;

            ResetBomb();
        }

        void ResetBomb()
        {
            // Single-star saves triple the count, and anything under 10 falls back to 62 on easy
            // or 85 otherwise, or 28 in single-star mode; 3 single stars give 9 and then 28.
            StarCount = AppManager.CurrentSave.NumStarsCollected();
            if (AppManager.CurrentSave.SingleStarMode) StarCount *= 3;
            if (StarCount < 10)
            {
                StarCount = (AppManager.CurrentSave.Difficulty == GameDifficulty.Easy ? 62 : 85);
                if (AppManager.CurrentSave.SingleStarMode) StarCount = 28;
            }
            starBomb.Respawn();

            // Zero makes the next Update beep at once.
            nextBeepTime = 0;
        }

        void OnExitingInShip()
        {
            // Caps the remaining count at 3 once the player leaves in the ship; a lower count is
            // kept.
            StarCount = Mathf.Min(StarCount, 3);
        }

        float currentSpeedup;

        float nextBeepTime;
        Tweener textTween;
        void Update()
        {
            var textColor = warning0;

            var isEasyMode = AppManager.CurrentSave.Difficulty == GameDifficulty.Easy;
            if (!starBomb.IsDisabled)
            {
                // The count drains at 0.75 or 1 per second, rising to 1.75 or 2.5 once the bomb
                // sits in the core; the beep interval is the inverse, so 2.5 gives a beep every
                // 0.4 seconds.
                currentSpeedup = isEasyMode ? 0.75f : 1f;
                if (starBomb.IsLockedInCore)
                {
                    currentSpeedup = isEasyMode ? 1.75f : 2.5f;
                }
                StarCount -= Time.deltaTime * currentSpeedup;
                if (GameManager.Time > nextBeepTime)
                {
                    // Kills the previous pulse so two scale tweens never act on the text at once.
                    if (textTween != null) textTween.Kill(false);
                    starText.transform.localScale = Vector2.one * 1.1f;
                    textTween = starText.transform.DOScale(Vector3.one, 0.35f);
                    Sounds.Play(Sounds.Fx_DetonatorBeep);
                    nextBeepTime = GameManager.Time + (1f / currentSpeedup);
                    // While armed the escape prompt toggles on each beep, so it blinks at the beep
                    // rate.
                    if (starBomb.IsArmed)
                        escapeText.gameObject.SetActive(!escapeText.gameObject.activeSelf);
                    else
                        escapeText.gameObject.SetActive(false);
                }
            }


            textColor = starBomb.IsArmed ? warning4 : warning0;
            textColor.a = 1;
            starText.color = textColor;

            exitShip.enabled = starBomb.IsArmed;
            plantBombText.gameObject.SetActive(!starBomb.IsArmed);

            CheckDebugInputs();
        }

        void CheckDebugInputs()
        {
            if (!DebugGuiScript.EnableKeyListeners)
                return;

            // Debug key X sets the count to 40 and moves players and camera to the core, or beside
            // the exit ship once the bomb is armed.
            if (Input.GetKeyDown(KeyCode.X))
            {
                StarCount = 40;
                var pos = activeCore.Pos;
                if (starBomb.IsArmed)
                {
                    pos = exitShip.Pos + new Vector3(1, 0.25f, 0);
                }
                AppManager.Players.Pos = pos;
                AppManager.Camera.MoveToPosition(pos);
            }
        }

        void OnPlayerExitStasis(Player.PlayerScript obj)
        {
            // A player leaving stasis refills and respawns the bomb only if it was left below the
            // darkness start point.
            if (starBomb.Pos.y < darknessStartPt.transform.position.y)
            {
                ResetBomb();
            }
        }

        void OnCameraUpdate()
        {
            if (starBomb.isExploding)
                return;

            var topPt = new Vector2(AppManager.Camera.Pos.x, AppManager.Camera.Pos.y);

            if (!starBomb.IsDisabled)
            {
                // Shows the rounded count, placed half the camera height above the camera
                // position.
                starText.text = Mathf.RoundToInt(StarCount) + string.Empty;
                starText.transform.parent.gameObject.SetActive(true);
                starText.transform.parent.position = topPt + new Vector2(0, AppManager.Camera.height * 0.5f);
            }
            else
            {
                starText.transform.parent.gameObject.SetActive(false);
            }
        }

        public void OnExplosion()
        {
            // Unhooks the counter so it stops following the camera, and slows time to 0.358 for
            // the blast.
            AppManager.Camera.updateCompleted -= OnCameraUpdate;
            AppManager.Camera.StartShake();
            AppManager.TimeScale = 0.358f;
            starBomb.IsDisabled = true;
            Sounds.FadeMusicTo(0, 3);

            // Players above the darkness start point survive and become invincible; the rest are
            // disabled and play the death animation.
            bool survived = false;
            foreach (var player in AppManager.Players.instances)
            {
                if (player.Pos.y > darknessStartPt.transform.position.y)
                {
                    survived = true;
                    player.model.isInvincible = true;
                }
                else
                {
                    player.model.ChangeState(Player.PlayerStateType.Disabled);
                    player.DisableInputs = true;
                    player.api.PlayAnimation(RexAnims.Dead, false);
                }
            }
            Sounds.Play(Sounds.Fx_FadeOut);
            AppManager.ScreenFader.FadeTowhite(3, () =>
            {
                AppManager.Camera.StopShake();
                AppManager.Players.Disable(true);
                var gui = AppManager.Gui.ShowNGUI<NGUI_GameOver>(false);
                // Locked in the core with at least one survivor gives Rad, locked with none gives
                // Sad, and any other case gives Bad.
                if (starBomb.IsLockedInCore && survived)
                {
                    gui.ShowEnding(GameEndingType.Rad);
                    Sounds.Play(Sounds.Fx_AsteroidHit1);
                }
                else if (starBomb.IsLockedInCore)
                {
                    gui.ShowEnding(GameEndingType.Sad);
                    Sounds.Play(Sounds.Fx_AsteroidHit1);
                }
                else
                {
                    gui.ShowEnding(GameEndingType.Bad);
                    Sounds.Play(Sounds.Fx_AsteroidHit2);
                }
            });
        }
    }
}
