/*
 * Leaf projectile that explodes on KillJets contact. Until reflected, it reacts to the player's
 * state. A dash or flip sends it horizontally in the player's facing direction and ends the dash.
 * A drop sends it down, rocketing sends it up, and otherwise the player is hit. Explode stops and
 * detaches the leaf, shows the hit effect and destroys it after 0.5 s.
 */
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using Seltemex.Libs;
using UnityEngine;
using System.Collections;

namespace Seltemex.JumpJetRex {
	public class RazorLeafScript : GameBehavior {

		public tk2dSpriteAnimator leafAnim;
		public tk2dSpriteAnimator hitFx;
		private bool isExploding;
		public bool isReflected;

		void Start() {
			Collisions = GetComponentInChildren<ColliderDispatcher>();
			Collisions.triggerEnter += OnTrigger;
		}

		void OnTrigger(Collider2D obj) {
			if (obj.CompareTag(GameTags.KillJets)) {
				Explode();
			}

			// Once reflected, the leaf never touches players again.
			if (!isReflected && IsPlayer(obj.gameObject)) {
				var player = obj.GetComponentInParent<PlayerScript>();
				if (player.model.IsDashing || player.model.IsFlipping) {
					Reflect(Vector2.right * (player.IsFacingRight ? 1 : -1));
					player.api.ExitDash();
				} else if (player.model.IsDropping) {
					Reflect(Vector2.up * -1);
				} else if (player.model.IsRocketing) {
					Reflect(Vector2.up);
				} else if (player.model.CanBeHit(gameObject)) {
					player.api.HitPlayer(PlayerHitType.Normal);
				}
			}
		}

		public void Reflect(Vector2 velocity) {
			leafAnim.Stop();
			// Detaching stops any parent movement from carrying the leaf.
			transform.parent = null;
			Rigidbody.velocity = velocity * 3;
			isReflected = true;
		}

		public void Explode() {
			// Repeated triggers during the 0.5 s effect are ignored.
			if (isExploding) {
				return;
			}
			Rigidbody.velocity = Vector2.zero;
			transform.parent = null;
			Collider.enabled = false;
			isExploding = true;
			StartCoroutine(_Explode());
		}

		IEnumerator _Explode() {
			leafAnim.gameObject.SetActive(false);
			hitFx.gameObject.SetActive(true);
			yield return new WaitForSeconds(0.5f);
			Destroy(gameObject);
		}
	}
}
