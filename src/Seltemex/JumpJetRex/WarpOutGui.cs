/*
 * Level-complete screen that shows the run's clock time and either a personal-best label or the
 * gap to the best. It offers leaderboard, galaxy and retry, by touch buttons or menu keys. Retry
 * and the default galaxy exit warp the players out before restarting or leaving the level;
 * customExitHandler replaces the galaxy exit entirely.
 */
using System;
using Seltemex.JumpJetRex.Player;
using UnityEngine;
using NorseCore;
using PlayerPrefs = NorseCore.LoadSave;
using tk2dRuntime.TileMap;
using TMPro;
using Point = Seltemex.JumpJetRex.TreePoint;
using Anim = Seltemex.JumpJetRex.SpriteAnims.Player;
using Seltemex.Libs;

namespace Seltemex.JumpJetRex
{
    public class WarpOutGui : GuiBehavior
    {
        public SimpleTouchControl scoresButton;
        public SimpleTouchControl galaxyButton;
        public SimpleTouchControl retryButton;
        public SimpleTouchControl ghostButton;
        public TextMeshPro timeText;
        public TextMeshPro deltaText;
        public Transform personalBestLabel;
        public tk2dSprite underlay;

        public Action customExitHandler;

        // Use this for initialization
        void Start()
        {
            enableAutoClose = false;

            // Unity runs OnEnable before Start, so the first Refresh from OnEnable sees a null
            // GameManager and returns; Refresh runs again at the end of Start.
            GameManager = GameManager.instance;

            // Plain assignment replaces any handler the buttons already had.
            scoresButton.TouchEnded = OnLeaderboardPressed;
            galaxyButton.TouchEnded = OnGalaxyPressed;
            retryButton.TouchEnded = OnRetryPressed;

            if (!Highscores.IsInitialized)
            {
                scoresButton.gameObject.SetActive(false);
            }

            Refresh();
        }

        void Refresh()
        {

            if (GameManager == null)
            {
                return;
            }

            //Show time
            float time = GameManager.ClockTime;

            timeText.text = GameUtils.FormatTime(time, "mm:ss.ff");

            //Compare to best time
            float best = AppManager.CurrentSave.GetBestLevelTime(GameManager.LevelData);

            // Exact equality means the stored best is this run's time. For example, a time of 65.4
            // with a best of 63.1 hides the label and gives a 2.3-second delta, shown after a
            // minus sign.
            personalBestLabel.gameObject.SetActive(best == time);
            deltaText.gameObject.SetActive(best != time);

            if (best < time && best > 0)
            {
                deltaText.text = "-" + GameUtils.FormatTime(time - best, "mm:ss.ff");
            }
        }

        void OnEnable()
        {
            Refresh();
        }


        public override void UpdateLayout()
        {
            base.transform.localScale = AppManager.Gui.scale * 0.85f;
        }



        protected override void CheckUserInputs()
        {

            var input = GameManager.winningPlayer ? GameManager.winningPlayer.inputSource : AppManager.MenuInputs;
            // Menu input maps Action4 or Space to the leaderboard, the restart controls to retry,
            // and OK to the galaxy exit.
            if (AppManager.MenuInputs.WasLeaderboardPressed)
            {
                OnLeaderboardPressed();
            }
            if (AppManager.MenuInputs.WasRestartPressed)
            {
                OnRetryPressed();
            }
            if (AppManager.MenuInputs.WasOkPressed)
            {
                OnGalaxyPressed();
            }
        }

        void OnRetryPressed()
        {
            // Each handler returns early unless this screen is the active GUI, so presses while
            // another screen is on top do nothing.
            if (!IsActiveGui)
                return;

            AppManager.Players.WarpOut(p =>
            {
                GameManager.api.RestartLevel();

            });
        }

        void OnLeaderboardPressed()
        {

            if (!IsActiveGui)
                return;

            if (!Highscores.IsInitialized)
                return;

            var highscoreGui = AppManager.Gui.ShowNGUI<NGUI_HighscoreScript>();
            highscoreGui.SetLevel(GameManager.LevelData);
            // The handler clears itself, so it runs only once per opening of the highscore screen.
            highscoreGui.closed = delegate
            {
                // Not paused: this screen's buttons wait for the players' warp-out.
                AppManager.Gui.ShowScreen<WarpOutGui>(false, false);
                highscoreGui.closed = null;
            };
        }

        void OnGalaxyPressed()
        {
            if (!IsActiveGui)
                return;

            // A custom handler skips the warp-out as well as the level exit.
            if (customExitHandler != null)
            {
                customExitHandler();
            }
            else
            {
                AppManager.Players.WarpOut(p =>
                {
                    GameManager.api.ExitLevel(true, true);
                });
            }
        }
    }
}
