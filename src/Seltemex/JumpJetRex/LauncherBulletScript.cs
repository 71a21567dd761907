/*
 * Bullet fired by launchers. A KillJets or FlipCollider trigger destroys it, and players are
 * damaged according to its BulletType. After a grace period it is destroyed when any collision
 * point touches ground, and it is always destroyed after 15 s. DestroyBullet stops the bullet,
 * disables its collider and invokes destroyed. If a destroy animation exists, the object is
 * removed only when that animation finishes.
 */
using Seltemex.JumpJetRex.Player;
using UnityEngine;
using System;

namespace Seltemex.JumpJetRex {
	public class LauncherBulletScript : GameBehavior {

		public enum BulletType {
			Snowball, 
			Laser, 
			Seed, 
			Spike,
		}

		public tk2dSpriteAnimator destroyAnimation;
		public tk2dSpriteAnimator bulletAnimation;
		/// <summary>
		/// Grace period in seconds before ground checks begin. LauncherTargetScript overwrites it
		/// with its minLifetime.
		/// </summary>
		public float lifetime = 0.25f;
		/// <summary>
		/// Hard cap that applies whatever lifetime is set to.
		/// </summary>
		private float maxLifetime = 15f;
		public bool ignoreGround = false;
		public Transform[] collisionPoints;
		public float startTime;
		public BulletType type;
		public Action destroyed;
		private bool isDestroyed;
		public bool IsDestroyed {
			get {
				return isDestroyed;
			}
		}

		void Start() {
			startTime = Time.time;
		}

		void OnTriggerEnter2D(Collider2D col) {
			if (isDestroyed) {
				return;
			}
			if (col.gameObject.CompareTag(GameTags.KillJets) || col.gameObject.CompareTag(GameTags.FlipCollider)) {
				Stats.BulletDestroyed(type);
				DestroyBullet();
				return;
			}
			if (IsPlayer(col.gameObject)) {
				var player = col.gameObject.GetComponentInParent<PlayerScript>();
				if (player && player.model.CanBeHit(gameObject)) {
					// Laser and Seed deal fire hits and Spike deals normal hits; in these cases
					// the bullet survives. A Snowball breaks if the player is dropping or dashing,
					// and otherwise deals a normal hit.
					if (type == BulletType.Laser || type == BulletType.Seed) {
						player.api.HitPlayer(PlayerHitType.Fire);
					} else if (type == BulletType.Spike) {
						player.api.HitPlayer(PlayerHitType.Normal);
					}
					
					if (type == BulletType.Snowball) {
						if (player.model.IsDropping || player.model.IsDashing) {
							Stats.BulletDestroyed(type);
							DestroyBullet();
						} else {
							player.api.HitPlayer(PlayerHitType.Normal);
						}
					}
				}
			}
		}

		public void DestroyBullet() {
			isDestroyed = true;
			Rigidbody.velocity = Vector2.zero;
			transform.rotation = Quaternion.identity;
			Collider.enabled = false;
			Dispatch(destroyed);
			if (destroyAnimation) {
				// If the main renderer belongs to the destroy animation itself, the separate
				// bullet animation object is hidden instead.
				if (Renderer && Renderer != destroyAnimation.GetComponent<Renderer>()) {
					Renderer.enabled = false;
				} else if (bulletAnimation) {
					bulletAnimation.gameObject.SetActive(false);
				}
				destroyAnimation.gameObject.SetActive (true);
				destroyAnimation.PlayFrom (0);
				// Removal waits for the destroy animation to finish playing.
				destroyAnimation.AnimationCompleted = (animator, clip) => {
					Destroy (gameObject);
				};
			} else {
				Destroy(gameObject);
			}
		}

		void Update() {
			if (isDestroyed) {
				return;
			}
			var lifetime = Time.time - startTime;
			if (lifetime > maxLifetime) {
				DestroyBullet();
				return;
			}
			if (lifetime > this.lifetime) {
				var isColliding = false;
				if (!isColliding && !ignoreGround) {
					// The first collision point found over ground ends the check. The wall-hit
					// sound plays only while the bullet is on screen.
					for (int i = 0; i < collisionPoints.Length; i++) {
						if (GameTileMaps.isGroundAtPosition (collisionPoints [i].position)) {
							isColliding = true;
							if (Renderer && Renderer.isVisible)
							{
								Sounds.Play(Sounds.Fx_WallHit);
							}
							break;
						}
					}
				}
			
				if (isColliding) {
					DestroyBullet ();
				}
			}
		}
	}
}
