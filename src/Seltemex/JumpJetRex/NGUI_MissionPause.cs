/*
 * The in-level pause menu. Each button closes it and acts on the game, or opens a sub-screen whose
 * closed callback reopens the pause menu through BackToPause. The ghost button opens the highscore
 * screen in ghost mode, and when it closes, DownloadSelectedGhosts clears ghosts, downloads a
 * changed selection or simply returns. Buttons are disabled when the highscore service is not
 * initialised or there is no GameManager instance.
 */
using System.Collections.Generic;
using Seltemex.Libs;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
	public class NGUI_MissionPause : GuiBehavior
	{
		public UIButton highScoreButton, ghostButton, restartButton, settingsButton, galaxyButton, titleButton, backButton;
		private NGUI_HighscoreScript scores;

		private void Awake()
		{
			EventDelegate.Add(highScoreButton.onClick, OnHighScoreClicked);
			EventDelegate.Add(ghostButton.onClick, OnGhostClicked);
			EventDelegate.Add(settingsButton.onClick, OnSettingsClicked);
			EventDelegate.Add(restartButton.onClick, OnRestartClicked);
			EventDelegate.Add(galaxyButton.onClick, OnGalaxyClicked);
			EventDelegate.Add(titleButton.onClick, OnTitleClicked);
			EventDelegate.Add(backButton.onClick, Close);

			if (!Highscores.IsInitialized) {
				ghostButton.isEnabled = false;
				ghostButton.GetComponentInChildren<TMPro.TextMeshPro>().color = Color.gray;
				highScoreButton.isEnabled = false;
				highScoreButton.GetComponentInChildren<TMPro.TextMeshPro>().color = Color.gray;
			}
			if (GameManager.instance == null) {
				ghostButton.isEnabled = false;
				restartButton.isEnabled = false;
				galaxyButton.isEnabled = false;
			}

			// Disable ghosts in single star mode
			if (AppManager.CurrentSave.SingleStarMode) {
				ghostButton.enabled = false;
			}
		}

		private void OnSettingsClicked()
		{
			var settings = AppManager.Gui.ShowNGUI<NGUI_MainSettingsMenu>(true, true);
			// The handler detaches itself so a later close of the shared settings screen does not
			// reopen this menu.
			settings.closed = () => {
				BackToPause();
				settings.closed = null;
			};
		}

		private void OnRestartClicked()
		{
			Close();
			GameManager.api.RestartLevel();
		}

		private void OnGalaxyClicked()
		{
			Close();
			GameManager.api.ExitLevel(false, true);
		}

		private void OnTitleClicked()
		{
			Close();
			AppManager.LoadLevel(LevelNames.MainMenu);
		}

		public override void Close()
		{
			base.Close();
			// Closing also tells the game to hide its pause screen, so the restart, galaxy and
			// title actions close first.
			GameManager.api.ShowPauseScreen(false);
		}

		private void OnGhostClicked()
		{
			scores = AppManager.Gui.ShowNGUI<NGUI_HighscoreScript>(true, true);
			// The selection is set before SetLevel so the rows built by the load open with those
			// ghosts ticked.
			scores.SetSelectedGhost(GameManager.selectedGhosts);
			scores.SetLevel(GameManager.LevelData, true);
			scores.closed = DownloadSelectedGhosts;
		}

		private void DownloadSelectedGhosts()
		{
			scores.closed = null;
			// An empty selection clears the racing ghosts with no download.
			if (scores.selectedGhosts.Count == 0) {
				GameManager.selectedGhosts.Clear();
				GameManager.api.ClearGhosts();
				BackToPause();
			} else if (scores.GhostsDirty) {
				var msgDialog = AppManager.Gui.MessageDialog("DOWNLOADING GHOSTS");
				// No buttons are shown, and the 10-second timeout cancels the dialog, which
				// returns to the pause menu.
				msgDialog.ShowButtons(MessageDialogType.None, 10);
				msgDialog.cancelled += BackToPause;
				Highscores.GetSteamGhostsForUsers(GameManager.LevelData.name, scores.selectedGhosts, ghosts => {
					// If the dialog has already timed out or been cancelled, the pause menu is the
					// active screen and the downloaded ghosts are ignored.
					if (AppManager.Gui.ActiveGui is NGUI_MessageDialog) {
						if (ghosts != null && ghosts.Count > 0) {
							GameManager.autoLoadGhost = false;
							// Kept so that the picker opens with the ghosts now racing.
							GameManager.selectedGhosts = new List<ulong>(scores.selectedGhosts);
							GameManager.api.ClearGhosts();
							foreach (var ghost in ghosts) {
								GameManager.api.StartGhostRun(ghost);
								AppAnalytics.GhostDownloaded(ghost.sceneName);

								// The player's own downloaded ghost is also saved locally.
								if (ghost.IsMe) GhostRecorder.SaveToDisk(ghost);
							}
						}
						BackToPause();
					}
				});
			} else {
				// No changes made, back to pause
				BackToPause();
			}
		}

		private void BackToPause()
		{
			AppManager.Gui.ShowNGUI<NGUI_MissionPause>(true, true);
		}

		private void OnHighScoreClicked()
		{
			scores = AppManager.Gui.ShowNGUI<NGUI_HighscoreScript>(true, true);
			// The handler detaches itself before returning to pause, as the settings handler does.
			scores.closed = () => {
				scores.closed = null;
				BackToPause();
			};
			if (!GameManager) return;
			scores.SetLevel(GameManager.LevelData);
		}
	}
}
