using System.Collections;
using UnityEngine;
using Seltemex.Libs;

namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// End of the game. A story ending (Rad, Sad, Bad) is recorded in the save and shown; Continue
	/// then leads to the Speed Run or Rage Quit Rex end-of-run screen, which sets its completion
	/// flag and posts the total time, or, in the other modes, back to the main menu. A lost Rage
	/// Quit Rex run goes straight to that mode's screen, showing the loss. Those screens are shown
	/// without pausing the game: they fade their Continue in on game time.
	/// </summary>
	public class NGUI_GameOver : GuiBehavior
	{
		public GameObject radEnding;
		public GameObject sadEnding;
		public GameObject badEnding;

		public SimpleTouchControl continueButton;

		bool isLeaving;

		void Awake()
		{
			enableAutoClose = false;
			continueButton.TouchEnded += Continue;
		}

		public void ShowEnding(GameEndingType type)
		{
			isLeaving = false;
			radEnding.SetActive(type == GameEndingType.Rad);
			sadEnding.SetActive(type == GameEndingType.Sad);
			badEnding.SetActive(type == GameEndingType.Bad);

			if (type == GameEndingType.RageQuit) {
				var rageQuit = AppManager.Gui.ShowNGUI<RageQuitRexGameOverGui>(true, false);
				if (rageQuit) rageQuit.ShowWinContent(false);
				return;
			}

			var save = AppManager.CurrentSave;
			if (type == GameEndingType.Rad) save.Data.hasCompletedRadEnding = true;
			if (type == GameEndingType.Sad) save.Data.hasCompletedSadEnding = true;
			if (type == GameEndingType.Bad) save.Data.hasCompletedBadEnding = true;

			if (save.GameMode == GameModes.Adventure) {
				AppManager.SaveData.GlobalProgress.hasCompletedAdventure = true;
				Highscores.PostTime(Highscores.AdventureLeaderboard, save.TotalTimeInGame, null, Highscores.UpdateMethod.keepBest, entry => {
					if (entry != null) {
						AppManager.CurrentSave.GlobalRank = entry.rank;
					}
				});
			}
			AppManager.Save();

			continueButton.gameObject.SetActive(false);
			StartCoroutine(_ShowContinue());
		}

		IEnumerator _ShowContinue()
		{
			yield return StartCoroutine(CoroutineUtils.WaitForRealSeconds(2.0f));

			float alpha = 0;
			continueButton.gameObject.SetActive(true);
			while (alpha < 1.0f) {
				continueButton.AlphaTextfields(alpha);
				alpha += Time.unscaledDeltaTime * 2;
				yield return null;
			}
		}

		protected override void CheckUserInputs()
		{
			if (continueButton.gameObject.activeSelf && AppManager.MenuInputs.WasOkPressed) {
				Continue();
			}
		}

		void Continue()
		{
			if (!IsActiveGui || isLeaving) return;
			isLeaving = true;

			var mode = AppManager.CurrentSave.GameMode;
			if (mode == GameModes.SpeedRun) {
				var speedRun = AppManager.Gui.ShowNGUI<SpeedRunGameOverGui>(true, false);
				if (speedRun) speedRun.PostScore();
			} else if (mode == GameModes.RageQuitRex) {
				var rageQuit = AppManager.Gui.ShowNGUI<RageQuitRexGameOverGui>(true, false);
				if (rageQuit) {
					rageQuit.ShowWinContent(true);
					rageQuit.PostScore();
				}
			} else {
				AppManager.ScreenFader.FadeToBlack(2.0f, () => {
					AppManager.LoadLevel(LevelNames.MainMenu);
				});
			}
		}
	}
}
