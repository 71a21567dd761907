/*
 * Spike arrow that pokes out when a Player-tagged collider enters its trigger. OpenAmount places
 * the lower arrow and its clip rect between the rest values and the fully open values. _Poke first
 * pulls back to 0 at half close speed, then springs to 1 at openSpeed, then eases back to
 * closedPosition. isActivated blocks new pokes until the sequence ends.
 */
using UnityEngine;
using System.Collections;
using Seltemex.Libs;

namespace Seltemex.JumpJetRex {
	public class PokeyArrowScript : GameBehavior {

		public tk2dClippedSprite arrowUp;
		public tk2dClippedSprite arrowDown;
		private float closedPosition = 0.1f;
		private float closeSpeed = 0.5f;
		private float openSpeed = 3f;

		private Vector2 upPos;
		private float upClipY;
		private float upClipH = 1f;

		private Vector2 downPos;
		private float downClipY;
		private float downClipH;
		private float openAmount;
		private bool isActivated;

		void Start() {
			upPos = arrowUp.transform.position;
			downPos = arrowDown.transform.position;
			downClipY = arrowDown.ClipRect.y;
			downClipH = arrowDown.ClipRect.height;
			// The upper arrow is hidden and serves only as the position the lower arrow reaches
			// when fully open.
			arrowUp.gameObject.SetActive(false);

			var col = GetComponentInChildren<ColliderDispatcher>();
			this.ErrorIfNull(col);
			col.triggerEnter += OnTriggerEntered;
			// The arrow rests slightly open at 0.1.
			OpenAmount = closedPosition;
		}

		private void OnTriggerEntered(Collider2D obj) {
			if (isActivated) {
				return;
			}

			if (obj.gameObject.CompareTag(GameTags.Player)) {
				StartCoroutine(_Poke());
			}
		}
		
		IEnumerator _Poke() {
			isActivated = true;
			while (openAmount > 0f) {
				// Example: from 0.1 at 0.5 × 0.5 = 0.25 per second, pulling back takes 0.4 s.
				// Opening at 3 per second takes about 0.33 s, and closing from 1 to 0.1 at 0.5 per
				// second takes 1.8 s.
				openAmount = Mathf.Max (0f, openAmount-Time.deltaTime*closeSpeed*0.5f);
				OpenAmount = openAmount;
				yield return new WaitForEndOfFrame();
			}
			while (openAmount < 1f) {
				openAmount = Mathf.Min (1f, openAmount+Time.deltaTime*openSpeed);
				OpenAmount = openAmount;
				yield return new WaitForEndOfFrame ();
			}
			while (openAmount > closedPosition) {
				openAmount = Mathf.Max (closedPosition, openAmount-Time.deltaTime*closeSpeed);
				OpenAmount = openAmount;
				yield return new WaitForEndOfFrame ();
			}
			isActivated = false;
		}

		public float OpenAmount {
			set {
				openAmount = value;
				// The field keeps the exact value, but the visuals snap to steps of 1/30. Example:
				// 0.517 × 30 = 15.51 rounds to 16, giving about 0.533.
				value = Mathf.Round (value * 30) / 30;
				arrowDown.transform.position = Vector2.Lerp(downPos, upPos, value);
				var rect = arrowDown.ClipRect;
				rect.y = Mathf.Lerp (downClipY, upClipY, value);
				rect.height = Mathf.Lerp (downClipH, upClipH, value);
				arrowDown.ClipRect = rect;
			}
		}

		void Update () {
		
		}
	}
}
