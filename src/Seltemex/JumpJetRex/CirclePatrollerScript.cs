/*
 * Spins an enemy sprite around this object's pivot at a fixed rate and stuns it for two seconds
 * when a jet shot enters its trigger.
 */
using UnityEngine;
using System.Collections;

using Seltemex.Libs;

namespace Seltemex.JumpJetRex {
	public class CirclePatrollerScript : GameBehavior
	{
		[Range(0, 2)]
		public float speed = .75f;
		private bool isStunned;
		private tk2dSprite sprite;
		private SpriteFlasher hitFlasher;

		void Start() {
			hitFlasher = gameObject.AddComponent<SpriteFlasher>();
			IsFacingRight = false;
			sprite = GetComponentInChildren<tk2dSprite>();
			animator = GetComponentInChildren<tk2dSpriteAnimator>();
			var col = gameObject.GetComponentInChildren<CircleCollider2D>();
			if(!col) {
				Debug.LogError("No Circle collider found for CirclePatrollerScript");
			}
			// The sprite is pushed out by the collider's radius to form the orbit arm, and the
			// collider is then disabled.
			sprite.transform.Translate(new Vector2(col.radius, 0));
			col.enabled = false;
		}

		void Update() {
			if(isStunned) {
				return;
			}
			// At the default speed of 0.75 the pivot turns 56.25 degrees per second, and the
			// sprite counter-rotates by the same amount so it stays upright.
			var targetRot = speed * Time.deltaTime * 75;
			transform.Rotate(0, 0, targetRot);
			sprite.transform.Rotate(0, 0, -targetRot);
			FacePlayer(animator.transform);
		}

		public bool IsStunned {
			get {
				return isStunned;
			}
			set {
				isStunned = value;
				if(isStunned) {
					animator.Stop();
					sprite.SetSprite("PatrollerDisabled");
					sprite.gameObject.tag = GameTags.Untagged;
				} else {
					animator.Play();
					sprite.gameObject.tag = GameTags.KillPlayer;
				}
			}
		}

		void OnTriggerEnter2D(Collider2D col) {
			if(IsStunned) {
				return;
			}
			
			if(col.gameObject.CompareTag(GameTags.KillJets)) {
				StartCoroutine(_Stun());
			}
		}

		IEnumerator _Stun() {
			IsStunned = true;
			hitFlasher.Flash(2, 0.05f);
			yield return new WaitForSeconds(2);
			IsStunned = false;
		}

	}
}
