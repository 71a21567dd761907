/*
 * Shows the current level's title, saved best time and target time. It refreshes on Start and on
 * each OnEnable, and skips the refresh while GameManager or its level data is null.
 */
using TMPro;
using UnityEngine;

namespace Seltemex.JumpJetRex {

	public class LevelProgressGuiScript : GameBehavior {

		public TextMeshPro bestTimeText;
		public TextMeshPro rankText;
		public TextMeshPro levelTitleText;

		LevelData levelData;


		void Start() {
			RefreshData();
		}

		private void OnEnable() {
			RefreshData();
		}

		private void RefreshData() {
			if (GameManager == null || GameManager.LevelData == null) {
				return;
			}
			levelData = GameManager.LevelData;
			UpdateText();
		}

		private void UpdateText() {
			System.TimeSpan ts;
			levelTitleText.text = levelData.name.ToLower();

			var save = AppManager.CurrentSave;
			// NaN means no best time is recorded, so a placeholder is shown.
			if (float.IsNaN(save.GetBestLevelTime(levelData))) {
				bestTimeText.text = Language.Get("BEST TIME", bestTimeText) + "  " + "????";
			} else {
				// Seconds become milliseconds and are formatted through DateTime ticks, so 83.456
				// seconds shows as "01:23.45"; hours are not shown, so times of an hour or more
				// wrap.
				ts = new System.TimeSpan(0, 0, 0, 0, (int)(save.GetBestLevelTime(levelData) * 1000));
				bestTimeText.text = Language.Get("BEST TIME", bestTimeText) + "  " + new System.DateTime(ts.Ticks).ToString("mm:ss.ff");
			}

			// The target time is multiplied by 1000 as whole seconds, so 90 shows as "01:30".
			ts = new System.TimeSpan(0, 0, 0, 0, levelData.AdjustedTargetTime * 1000);
			rankText.text = Language.Get("TARGET TIME", rankText) + "  " + new System.DateTime(ts.Ticks).ToString("mm:ss");
		}

	}
}
