/*
 * The galaxy pause menu: its buttons load Rex's room or the main menu, quit, close the menu, or
 * open settings. Quitting to desktop is disabled in arcade mode.
 */
using UnityEngine;
using Seltemex.Core;


namespace Seltemex.JumpJetRex
{
	public class NGUI_GalaxyPause : GuiBehavior
	{
		public UIButton dinoBaseButton;
		public UIButton quitTitleButton;
		public UIButton quitDesktopButton;
		public UIButton settingsButton;
		public UIButton backButton;

		void Awake()
		{
			
			EventDelegate.Add(settingsButton.onClick, OnSettingsClicked);
			EventDelegate.Add(dinoBaseButton.onClick, () =>
			{
				AppManager.LoadLevel(LevelNames.RexsRoom);
			});

			EventDelegate.Add(quitTitleButton.onClick, () =>
			{
				AppManager.LoadLevel(LevelNames.MainMenu);
			});

			EventDelegate.Add(quitDesktopButton.onClick, () =>
			{
				AppManager.Quit();
			});

			EventDelegate.Add(backButton.onClick, Close);

			if (AppManager.enableArcadeMode)
			{
				quitDesktopButton.isEnabled = false;
			}
		}

		void OnSettingsClicked()
		{
			var settings = AppManager.Gui.ShowNGUI<NGUI_MainSettingsMenu>();
			// Closing settings reopens this pause menu, and clearing the callback makes it fire
			// only once.
			settings.closed = () =>
			{
				AppManager.Gui.ShowNGUI<NGUI_GalaxyPause>();
				settings.closed = null;
			};
		}
	}
}
