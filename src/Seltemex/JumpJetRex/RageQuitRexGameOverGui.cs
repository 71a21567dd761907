/*
 * Game-over screen for the rage-quit mode. ShowWinContent picks the win or lose panel; on a win it
 * shows total time, a loading rank and, the first time only, the treasure teaser, then records
 * completion and saves. PostScore submits the time and fills in the rank when the leaderboard
 * answers. Enabling hides the continue button for two seconds and then fades it in; after that,
 * touch or OK fades to black and loads the main menu.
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
    public class RageQuitRexGameOverGui : GuiBehavior
    {
        public TextMeshPro timeText;
        public TextMeshPro rankText;
        public TextMeshPro treasureTeaserText;


        public GameObject winContent;
        public GameObject loseContent;

        public SimpleTouchControl continueButton;

        public Transform underlay;


        void Awake()
        {
            // Subscribed once in Awake, so the handler is not stacked by repeated enables.
            continueButton.TouchEnded += Close;

        }

        void OnEnable()
        {
            continueButton.gameObject.SetActive(false);
            StartCoroutine(_ShowContinue());
        }

        IEnumerator _ShowContinue()
        {
            yield return StartCoroutine(CoroutineUtils.WaitForRealSeconds(2.0f));

            float alpha = 0;
            continueButton.gameObject.SetActive(true);
            while (alpha < 1.0f)
            {
                continueButton.AlphaTextfields(alpha);
                // Alpha rises by twice the frame time: at 60 fps that is about 0.033 a frame,
                // reaching 1 after roughly 30 frames, or half a second.
                alpha += Time.deltaTime * 2;
                yield return null;
            }
            // The loop's last applied value is below 1, so full opacity is set here.
            continueButton.AlphaTextfields(1);
        }


        public void ShowWinContent(bool value = true)
        {

            winContent.gameObject.SetActive(value);
            loseContent.gameObject.SetActive(!value);

            if (value == false)
            {
                Sounds.PlayMusic(Sounds.Music_DeathJingle);
            }
            else
            {
                rankText.text = Language.Get("LOADING",rankText);
                //Get current time
                timeText.text = GameUtils.FormatTime(AppManager.CurrentSave.TotalTimeInGame, "HH:mm:ss.ff");

                //Show the treasure unlock text if the player hasn't beat the game before                

                var showText = !AppManager.SaveData.GlobalProgress.hasCompletedRageQuitRex;
                treasureTeaserText.gameObject.SetActive(showText);

                // The flag is read above before being set here; setting it first would hide the
                // teaser even on the first win.
                AppManager.SaveData.GlobalProgress.hasCompletedRageQuitRex = true;
                AppManager.Save();
            }
        }



        //Post the score for this run.
        public void PostScore()
        {
            var time = AppManager.CurrentSave.TotalTimeInGame;

            Highscores.PostTime(Highscores.RageQuitLeaderboard, time, null, Highscores.UpdateMethod.keepBest, (entry) =>
            {

                if (entry != null)
                {
                    //Show rank
                    AppManager.CurrentSave.GlobalRank = entry.rank;
                }

                // A null entry leaves the previous GlobalRank in place, and a rank of 0 or less
                // leaves the loading text showing.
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
            this.transform.position = AppManager.Camera.Pos + new Vector3(0.0f, 0.0f, 100.0f);
        }

        protected override void CheckUserInputs()
        {
            // Input is ignored until the continue button appears, which is for the first two
            // seconds.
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
