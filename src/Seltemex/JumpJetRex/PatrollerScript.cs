/*
 * Enemy that moves its sprite along waypoints while facing the player. A KillJets or FlipCollider
 * contact explodes the jetshot and stuns the enemy for 2 s. While stunned it stops moving, shows
 * the disabled sprite and loses its tag, so it no longer kills the player. Afterwards the
 * KillPlayer tag and animation are restored.
 */
using Seltemex.JumpJetRex.Player;
using UnityEngine;
using System.Collections;
using Seltemex.Libs;

namespace Seltemex.JumpJetRex {
	public class PatrollerScript : GameBehavior {

		[Range(0, 2)]
		public float speed =1;
		[Range(0, 10)]
		public float waitTime = 0.35f;

		private bool isStunned = false;
		private tk2dSprite sprite;

		private SpriteFlasher hitFlasher;
		private WaypointFollowerScript waypoints;

		void Start() {
			hitFlasher = gameObject.AddComponent<SpriteFlasher>();
			IsFacingRight = false;
			sprite = GetComponentInChildren<tk2dSprite>();
			animator = GetComponentInChildren<tk2dSpriteAnimator>();
			waypoints = GetComponentInChildren<WaypointFollowerScript>();
			// The waypoint follower takes its pause length from this component's waitTime.
			waypoints.waitTime = waitTime;
		}

		void Update() {
			if (!waypoints.CurrentWaypoint) {
				return;
			}
			if (isStunned) {
				return;
			}
			// The step is speed × deltaTime × 0.5. Example: speed 1 at 60 fps gives about 0.0083
			// per frame.
			var speed = this.speed * Time.deltaTime * 0.5f;
			
			waypoints.Move(sprite.transform, speed);
			FacePlayer(animator.transform);
		}

		public bool IsStunned {
			get {
				return isStunned;
			}
			set {
				isStunned = value;
				// Clearing the tag is what makes a stunned patroller harmless; restoring
				// KillPlayer makes it lethal again.
				if (isStunned) {
					animator.Stop ();
					sprite.SetSprite ("PatrollerDisabled");
					sprite.gameObject.tag = GameTags.Untagged;
				} else {
					animator.Play ();
					sprite.gameObject.tag = GameTags.KillPlayer;
				}
			}
		}

		void OnTriggerEnter2D(Collider2D col) {
			// Hits during a stun are ignored, so stuns never stack or extend.
			if (IsStunned) {
				return;
			}
			if (col.gameObject.CompareTag(GameTags.KillJets) || col.gameObject.CompareTag(GameTags.FlipCollider)) {
				var jetshot = col.GetComponentInParent<JetshotScript>();
				if (jetshot) {
					jetshot.Explode(true);
				}
				StartCoroutine(_Stun());
				Stats.StunPatroller();
			}
		}		

		IEnumerator _Stun() {
			IsStunned = true;
			hitFlasher.Flash(3, 0.05f);
			yield return new WaitForSeconds(2f);
			IsStunned = false;

		}
	}
}
