/*
 * Pause menu: Awake wires the settings, quit and back buttons, and arcade mode disables quit.
 * Settings swaps to the settings menu, whose closed callback shows this pause menu again.
 */
using UnityEngine;

namespace Seltemex.JumpJetRex
{
    public class NGUI_TitlePause : GuiBehavior
    {
        public UIButton quitDesktopButton;
        public UIButton settingsButton;
        public UIButton backButton;

        void Awake()
        {
            EventDelegate.Add(settingsButton.onClick, OnSettingsClicked);
            EventDelegate.Add(quitDesktopButton.onClick, delegate { AppManager.Quit(); });
            EventDelegate.Add(backButton.onClick, Close);

            if (AppManager.enableArcadeMode)
            {
                //Don't let them quit the game
                quitDesktopButton.isEnabled = false;
            }

           
        }

        void OnSettingsClicked()
        {
            var menu = AppManager.Gui.ShowNGUI<NGUI_MainSettingsMenu>();
            // Assigned on every click, replacing any earlier callback on that menu.
            menu.closed = delegate { AppManager.Gui.ShowNGUI<NGUI_TitlePause>(); };
        }

    }
}
