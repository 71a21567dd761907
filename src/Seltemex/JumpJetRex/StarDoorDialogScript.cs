/*
 * Shows a ring count on a star door: SetRingCount marks the text dirty only when the count
 * changes, and the next Update writes it.
 */
using UnityEngine;

namespace Seltemex.JumpJetRex
{
	public class StarDoorDialogScript : GameBehavior {
		tk2dTextMesh ringText;
		bool ringCountDirty;
		/// <summary>
		/// Starting at -1 means the first count of zero or more is written.
		/// </summary>
		int ringCount = -1;

		void Start() {
			ringText = GetComponentInChildren<tk2dTextMesh> ();
			this.ErrorIfNull (ringText);
		}

		void Update() {
			if (ringCountDirty) {
				ringText.text = ringCount + string.Empty;
				ringCountDirty = false;
			}
		}

		internal void SetRingCount(int ringCount) {
			if (ringCount == this.ringCount) return;

			this.ringCount = ringCount;
			ringCountDirty = true;
		}
	}
}
