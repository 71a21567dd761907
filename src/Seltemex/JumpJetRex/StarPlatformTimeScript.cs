/*
 * Platform for the time-trial star: shows the level's adjusted target time, formatted as mm:ss.
 * Update locks the star once the clock passes that time. Because Update only checks while
 * unlocked, the lock never clears on its own. In single-star mode the platform destroys itself,
 * and the bottom sprite shows as completed for a star already collected.
 */
using Seltemex.JumpJetRex;
using UnityEngine;

namespace Seltemex.JumpJetRex {
	public class StarPlatformTimeScript : GameBehavior {
		public Transform enabledState;
		public Transform disabledState;
		public tk2dTextMesh timeText;
		public tk2dSprite bottomSprite;

		StarScript star;
		bool isLocked;

		float targetTime;

		void Start() {
			if (AppManager.CurrentSave.SingleStarMode) {
				Destroy (gameObject);
			}
			star = GetComponentInChildren<StarScript>();
			this.ErrorIfNull (star);
			star.triggered = () => {
				bottomSprite.SetSprite("EndStarCompleted");
			};

			if (GameManager && GameManager.api.IsStarCollected(StarType.timeTrial)) {
				bottomSprite.SetSprite("EndStarCompleted");
			}

			IsLocked = false;
			targetTime = GameManager.LevelData.AdjustedTargetTime;
			timeText.text = GameUtils.FormatTime (targetTime, "mm:ss");
		}
		
		void Update () {
			// A gem or collected star is left alone, so collecting it before the deadline keeps it
			// unlocked.
			if (star.GemMode || star.isCollected) return;

			if (!IsLocked) {
				IsLocked = GameManager.ClockTime > targetTime;
			}
		}

		public bool IsLocked {
			get { return isLocked; }
			set {
				isLocked = value;
				star.isLocked = value;
				disabledState.gameObject.SetActive (value);
				enabledState.gameObject.SetActive (!value);
			}
		}
	}

}
