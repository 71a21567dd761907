/*
 * Game-over screen for the speed-run mode, always showing the win layout. Each enable fills in the
 * total time and a loading rank, shows the treasure teaser only if speed-run completion was not
 * yet recorded, records it and saves, then fades the continue button in after two seconds.
 * PostScore updates the rank from the leaderboard; once the button is visible, touch or OK fades
 * to black and loads the main menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NorseCore;
using PlayerPrefs = NorseCore.LoadSave;
using tk2dRuntime.TileMap;
using TMPro;
using Seltemex.Libs;

namespace Seltemex.JumpJetRex
{
    public class SpeedRunGameOverGui : GuiBehavior
    {
        public TextMeshPro timeText;
        public TextMeshPro rankText;
        public TextMeshPro treasureTeaserText;


        public GameObject winContent;

        public SimpleTouchControl continueButton;

        public Transform underlay;


        void Awake()
        {
            continueButton.TouchEnded += Close;

        }

        void OnEnable()
        {
            // Hidden on every enable, so the two-second delay restarts each time the screen is
            // shown.
            continueButton.gameObject.SetActive(false);

            //Set current time..
            rankText.text = Language.Get("LOADING", rankText);
            timeText.text = GameUtils.FormatTime(AppManager.CurrentSave.TotalTimeInGame, "HH:mm:ss.ff");

            //Show the treasure unlock text if the player hasn't beat the game before
            var showText = !AppManager.SaveData.GlobalProgress.hasCompletedSpeedRun;
            treasureTeaserText.gameObject.SetActive(showText);

            //Save that the player has beaten the game in speed run
            AppManager.SaveData.GlobalProgress.hasCompletedSpeedRun = true;
            // Saving on enable means completion is stored even if the player never presses
            // continue.
            AppManager.Save();

            StartCoroutine(_ShowContinue());
        }

        IEnumerator _ShowContinue()
        {
            yield return StartCoroutine(CoroutineUtils.WaitForRealSeconds(2.0f));

            float alpha = 0;
            continueButton.gameObject.SetActive(true);
            while (alpha < 1.0f)
            {
                // Alpha climbs by 2×deltaTime, about half a second at a steady frame rate, and is
                // then forced to 1 after the loop.
                continueButton.AlphaTextfields(alpha);
                alpha += Time.deltaTime * 2;
                yield return null;
            }
            continueButton.AlphaTextfields(1);
        }

        //Post the score for this run.
        public void PostScore()
        {
            var time = AppManager.CurrentSave.TotalTimeInGame;

            Highscores.PostTime(Highscores.SpeedRunLeaderboard, time, null, Highscores.UpdateMethod.keepBest, (entry) =>
            {
                if (entry != null)
                {
                    AppManager.CurrentSave.GlobalRank = entry.rank;
                }

                // The text changes only for a positive rank; otherwise the loading text stays.
                if (AppManager.CurrentSave.GlobalRank > 0)
                {
                    rankText.text = AppManager.CurrentSave.GlobalRank.ToString();
                }
            }, showGui: true);
        }

        public override void UpdateLayout()
        {
            base.transform.localScale = AppManager.Gui.scale;
            underlay.transform.localScale = new Vector3(3.0f, 3.0f, 1.0f);
            // Placed 100 units along z from the camera position, with the underlay at three times
            // its size.
            this.transform.position = AppManager.Camera.Pos + new Vector3(0.0f, 0.0f, 100.0f);
        }

        protected override void CheckUserInputs()
        {
            if (continueButton.gameObject.activeSelf)
            {
                //Check to see if we can exit
                if (AppManager.MenuInputs.WasOkPressed)
                {
                    Close();
                }
            }

        }

        public override void Close()
        {
            AppManager.ScreenFader.FadeToBlack(2.0f, () =>
            {
                AppManager.LoadLevel(LevelNames.MainMenu);
            }
            );
        }
    }
}
