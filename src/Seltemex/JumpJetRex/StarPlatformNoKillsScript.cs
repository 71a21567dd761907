/*
 * Platform for the no-deaths star: locks the child star while the death count is above zero and
 * swaps between its enabled and disabled visuals. The bottom sprite shows as completed if the star
 * was saved earlier or once it is triggered. In single-star mode the platform destroys itself.
 */
using Seltemex.JumpJetRex;
using UnityEngine;

namespace Seltemex.JumpJetRex {
	public class StarPlatformNoKillsScript : GameBehavior {
		public Transform enabledState;
		public Transform disabledState;
		public tk2dSprite bottomSprite;

		StarScript star;
		bool isLocked;

		public bool IsLocked {
			get { return isLocked; }
			set {
				isLocked = value;
				star.isLocked = value;
				disabledState.gameObject.SetActive (value);
				enabledState.gameObject.SetActive (!value);
			}
		}

		void Start() {
			if (AppManager.CurrentSave.SingleStarMode) {
				// Destroy takes effect at the end of the frame, so the rest of Start still runs.
				Destroy (gameObject);
			}
			star = GetComponentInChildren<StarScript>();
			this.ErrorIfNull (star);
			star.triggered = () => {
				bottomSprite.SetSprite("EndStarCompleted");
			};
			
			if (GameManager.api.IsStarCollected(StarType.noDeaths)) {
				bottomSprite.SetSprite ("EndStarCompleted");
			}
			IsLocked = false;
		}

		void Update() {
			// Once the star is a gem or has been collected, the lock no longer follows the death
			// count.
			if (star.GemMode || star.isCollected) return;
			if (star != null && star.gameObject.activeSelf && !GameManager.isGameFinished) {
				IsLocked = GameManager.allDeathCount > 0;
			}
		}
	}
}
