/*
 * A mission start screen whose start button opens the pause screen through the game API. The
 * button stays hidden until Highscores is initialized.
 */
using Seltemex.Core;
using Seltemex.Libs;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
    public class MissionStartGui : GuiBehavior
    {
        public SimpleTouchControl startButton;


        private void Start()
        {
            startButton.TouchEnded = OnStartPresses;
            if (!Highscores.IsInitialized)
            {
                startButton.gameObject.SetActive(false);
            }
        }

        public override void UpdateLayout()
        {
            // Takes a further 75% of the shared gui scale.
            transform.localScale = AppManager.Gui.scale * .75f;
        }

        protected override void CheckUserInputs()
        {

        }

        void OnStartPresses()
        {
            // Touches are ignored while another gui is active.
            if (!IsActiveGui)
            {
                return;
            }

            GameManager.instance.api.ShowPauseScreen(true);
        }
    }
}
