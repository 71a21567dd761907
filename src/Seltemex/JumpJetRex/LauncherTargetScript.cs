/*
 * Turret that aims its gun at the closest living player and fires on a repeating schedule.
 * _ScheduleShot waits startDelay once, then splits shotCooldown into five equal steps: lights off,
 * then four light frames. It then fires and starts _BurstShot, which fires shotsPerBurst more
 * bullets and restarts _ScheduleShot. Bullets go into one static container that all launchers
 * share. ResetSchedule stops both coroutines and restores the original start delay.
 */
using System;
using Seltemex.JumpJetRex.Player;
using UnityEngine;
using System.Collections;

namespace Seltemex.JumpJetRex {
	public class LauncherTargetScript : GameBehavior {

		public float startDelay;
		private float origStartDelay;
		public bool targetPlayer = true;
		[HideInInspector]
		public bool disableShot = false;
		[Range(0, 100)]
		public int shotPower = 5;
		[Range(0, 100)]
		public int bulletGravity = 5;
		[Range(0.25f, 10f)]
		public float shotCooldown = 2f;
		[Range(1, 5)]
		public int shotsPerBurst = 3;
		[Range(0.1f, 1f)]
		public float burstShotInterval = .5f;
		[Range(0f, 10f)]
		public float minLifetime = 5.0f;
		public Transform bulletSpawnPoint;
		public Transform bulletPrefab;
		public Transform gun;
		private Renderer gunRenderer;
		public tk2dSpriteAnimator lightsAnimation;
		private PlayerScript activeTarget;
		private static GameObject bulletContainer;

		/// <summary>
		/// Whenever a launcher wakes, any container held in the static field is destroyed; the next
		/// Start to run creates a fresh one.
		/// </summary>
		void Awake() {
			if (bulletContainer) {
				Destroy(bulletContainer);
			}
		}

		void Start() {
			if (bulletContainer == null) {
				bulletContainer = new GameObject();
				bulletContainer.name = "LauncherBullets";
			}

			activeTarget = AppManager.Players.FindClosest(Pos, float.MaxValue);
			origStartDelay = startDelay;
			StartCoroutine(_ScheduleShot());

			gunRenderer = gun.GetComponentInChildren<Renderer>();
			
			EnableLights(false);
			
			// Negative values are clamped to zero before being handed to bullets as their
			// ground-check grace period.
			if (minLifetime < 0) {
				minLifetime = 0;
			}
		}

		public void ResetSchedule() {
			StopAllCoroutines();
			startDelay = origStartDelay;
			StartCoroutine(_ScheduleShot());
		}

		void EnableLights(bool value) {
			if (lightsAnimation) {
				lightsAnimation.GetComponent<Renderer>().enabled = value;
			}
		}

		IEnumerator _ScheduleShot() {
			activeTarget = AppManager.Players.FindClosest(Pos, float.MaxValue);
			if (startDelay > 0)  {
				yield return new WaitForSeconds (startDelay);
				// Zeroing the delay makes later cycles skip the wait; ResetSchedule restores it
				// from origStartDelay.
				startDelay = 0;
			}

			EnableLights(false);
			// Example: shotCooldown 2 gives 0.4 s per step, so the five waits take 2 s before
			// firing.
			var fifthTime = shotCooldown * 0.20f;
			yield return new WaitForSeconds(fifthTime);

			EnableLights(true);
			LightFrame = 0;
			yield return new WaitForSeconds(fifthTime);
			
			LightFrame = 1;
			yield return new WaitForSeconds(fifthTime);
			
			LightFrame = 2;
			yield return new WaitForSeconds(fifthTime);
			
			LightFrame = 3;
			yield return new WaitForSeconds(fifthTime);

			FireBullet();
			StartCoroutine(_BurstShot());
		}

		IEnumerator _BurstShot() {
			// Waits burstShotInterval after every bullet, including the last, before rescheduling.
			for (var numShots = shotsPerBurst; numShots > 0; numShots --) {
				FireBullet();
				yield return new WaitForSeconds(burstShotInterval);
			}
			StartCoroutine(_ScheduleShot());
		}

		void Update() {
			// A missing or dead target is replaced by the closest player each frame.
			if (!activeTarget || !activeTarget.model.IsAlive) {
				activeTarget = AppManager.Players.FindClosest(Pos, float.MaxValue);
			}
			if (activeTarget && targetPlayer) {
				// Atan2 of the vertical and horizontal offsets from gun to player. A player
				// directly above gives 90°.
				var targetAngle = Mathf.Atan2(activeTarget.transform.position.y - gun.transform.position.y, activeTarget.transform.position.x - gun.transform.position.x);
				var angles = gun.transform.eulerAngles;
				angles.z = targetAngle * Mathf.Rad2Deg;
				gun.transform.eulerAngles = angles;
			}
		}

		void FireBullet() {
			if (!ShouldShootAtPlayer) {
				return;
			}
			// The shot sound plays only while a child renderer is on screen.
			if (GetComponentInChildren<Renderer>().isVisible) {
				Sounds.Play(Sounds.Fx_LauncherShot);
			}

			var bullet = Instantiate<Transform>(bulletPrefab, bulletSpawnPoint.position, Quaternion.identity);
			bullet.parent = bulletContainer.transform;
			bullet.gameObject.SetActive(true);
			var b = bullet.GetComponentInChildren<LauncherBulletScript>();
			if (b) {
				b.lifetime = minLifetime;
			}
			var radians = (gun.transform.eulerAngles.z) * Mathf.Deg2Rad;
			
			bullet.rotation = gun.transform.rotation;
			// The direction is a unit vector from the gun's z angle. Example: shotPower 5 gives
			// speed 5 × 0.2 = 1, and bulletGravity 5 gives a gravity scale of 0.075.
			var force = new Vector2(Mathf.Cos(radians), Mathf.Sin(radians)) * (float)shotPower * 0.2f;
			bullet.GetComponent<Rigidbody2D>().velocity = force;
			bullet.GetComponent<Rigidbody2D>().gravityScale = bulletGravity * 0.015f;
		}

		public bool ShouldShootAtPlayer {
			get {
				// Launchers that do not target a player fire regardless of visibility or player
				// state.
				if (!targetPlayer) {
					return true;
				}
				if (GameManager && GameManager.isGameFinished) {
					return false;
				}
				if (activeTarget == null) {
					return false;
				}
				// The gun must be on screen, shots not disabled, and the target alive and neither
				// in stasis nor warping.
				return gunRenderer.isVisible && !disableShot && !activeTarget.model.IsInStasis && !activeTarget.model.IsWarping && activeTarget.model.IsAlive;
			}
		}

		public int LightFrame {
			set {
				if (lightsAnimation) {
					lightsAnimation.SetFrame(value);
				}
			}
		}
	}
}
