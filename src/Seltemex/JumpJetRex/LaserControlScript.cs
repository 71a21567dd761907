/*
 * Switches a laser beam between two emitter sprites on and off forever. Start caches the child
 * components, hides the beam, stretches the fill sprite and hit box to span the emitters, then
 * starts _FireLasers. Each cycle waits OffDuration, plus StartDelay on the first cycle only, and
 * turns the beam on through _ShowLasers. After OnDuration plus 0.5 s it starts a fresh copy of
 * itself. AreLasersOn turns true at the start of the warning, half a second before the hit box
 * becomes active.
 */
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using UnityEngine;
using System.Collections;
using Seltemex.Libs;

namespace Seltemex.JumpJetRex {
	public class LaserControlScript : GameBehavior {

		public tk2dSprite Laser1;
		public tk2dSprite Laser2;

		[Range(0.1f, 10f)]
		public float OffDuration = 2.0f;
		[Range(0.1f, 5f)]
		public float OnDuration = 2.0f;

		public bool AreLasersOn { get; private set;}

		private tk2dTiledSprite laserFill;
		private tk2dSpriteAnimator laser1Animator;
		private tk2dSpriteAnimator laser2Animator;
		private tk2dSpriteAnimator laserFillAnimator;
		private BoxCollider2D hitBox;
		public bool Horizontal = false;

		[Range(0, 5)]
		public float StartDelay = 0f;
		protected int numShots;

		void Start () {
			laserFill = GetComponentInChildren<tk2dTiledSprite>();
			laserFillAnimator = laserFill.GetComponentInChildren<tk2dSpriteAnimator>();
			hitBox = laserFill.GetComponentInChildren<BoxCollider2D>();
			laser1Animator = Laser1.transform.parent.GetComponent<tk2dSpriteAnimator>();
			laser2Animator = Laser2.transform.parent.GetComponent<tk2dSpriteAnimator>();
			StartCoroutine(_ShowLasers(false));

			PositionLaserShot();
			StartCoroutine(_FireLasers());
		}

		IEnumerator _FireLasers() {
			laser1Animator.StopAndResetFrame();
			laser2Animator.StopAndResetFrame();
			StartCoroutine(_ShowLasers(false));

			// numShots is zero only before the first cycle, so StartDelay is applied once.
			if (numShots == 0) {
				yield return new WaitForSeconds(StartDelay);
			}
			numShots++;

			float onTime = Time.time + OffDuration;
			while (Time.time < onTime) {
				yield return null;
			}

			StartCoroutine(_ShowLasers(true));

			// The extra 0.5 s covers the warning phase in _ShowLasers, so the hit box stays active
			// for about OnDuration.
			float offTime = Time.time + OnDuration + 0.5f;
			while (Time.time < offTime) {
				yield return null;
			}

			// Each cycle ends by starting a new coroutine, which hides the beam again before
			// waiting.
			StartCoroutine(_FireLasers());
		}

		void PositionLaserShot() {
			var offset = Laser2.transform.position - Laser1.transform.position;
			var pos = Laser1.transform.position + offset * 0.5f;

			laserFill.gameObject.transform.position = pos;

			var length = Mathf.Abs(Horizontal ? offset.x : offset.y);
			// Example: emitters 2 units apart give 2 × 100 / 8 − 0.75 = 24.25. The value
			// multiplies the current fill and hit box heights, so the method must run only once.
			var totalHeight = length * 100f / 8f -0.75f;

			var dims = laserFill.dimensions;
			dims.y *= totalHeight;
			laserFill.dimensions = dims;

			dims = hitBox.size;
			dims.y *= totalHeight;
			hitBox.size = dims;
		}

		IEnumerator _ShowLasers(bool value) {
			AreLasersOn = value;
			laserFill.GetComponent<Renderer>().enabled = value;
			// The hit box is disabled in both branches, so the warning phase cannot hurt anything.
			hitBox.enabled = false;

			// Turning off also hides both emitter sprites. Turning on first plays the warning
			// fill, then after 0.5 s shows the emitters and switches to the damaging fill and hit
			// box.
			if (!value) {
				Laser1.GetComponent<Renderer>().enabled = value;
				Laser2.GetComponent<Renderer>().enabled = value;
			} else {
				laserFillAnimator.Play("LaserShotVertical_WarningFill");
				laserFillAnimator.PlayFrom(0);
				laser1Animator.PlayFrom(0);
				laser2Animator.PlayFrom(0);

				yield return new WaitForSeconds(0.5f);
				laserFill.GetComponent<Collider2D>().enabled = true;
				Laser1.GetComponent<Renderer>().enabled = true;
				Laser2.GetComponent<Renderer>().enabled = true;
				laserFillAnimator.Play("LaserShotVertical_Fill");
				laserFillAnimator.PlayFrom(0);
				hitBox.enabled = true;
			}
		}

		internal void ShortCircuit(PlayerScript player)
		{

		}
	}
}
