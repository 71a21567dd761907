/*
 * Repeating laser for the fourth boss, started by WakeUp and stopped by Sleep from the body. Each
 * cycle shows a warm-up clip, aims at the closest player, fires a beam and restarts itself, until
 * the boss opens and the laser destroys itself.
 */
using System.Collections;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
	public class Boss4Laser : GameBehavior
	{
		public tk2dSpriteAnimator warmupLaser;
		public Transform shotPrefab;

		public float shotCooldown = 1;

		Vector3 shotTarget;
		Boss4.Boss4Script boss;
		IEnumerator _warmupLaser;
		int shotCount;

		void Start () {
			boss = GetComponentInParent<Boss4.Boss4Script>();
			shotPrefab.gameObject.SetActive(false);
			Sleep();
		}

		void Update() {
			if (boss.IsOpen) {
				Destroy(gameObject);
			}
		}

		public void  WakeUp() {
			shotCount = 0;
			WarmUpLaser();
		}

		public void WarmUpLaser () {
			if (_warmupLaser != null) StopCoroutine(_warmupLaser);
			_warmupLaser = _WarmupLaser();
			StartCoroutine(_warmupLaser);
		}

		public void Sleep () {
			if (_warmupLaser != null) StopCoroutine(_warmupLaser);
			warmupLaser.gameObject.SetActive(false);
		}

		/// <summary>
		/// The target is fixed 0.8 seconds into the warm-up and the shot fires 0.3 seconds later,
		/// so the first shot comes 1.1 seconds after waking and later ones add shotCooldown.
		/// Calling WarmUpLaser at the end stops this routine and starts a new one; the running
		/// _ShootShot is a separate coroutine and keeps going.
		/// </summary>
		IEnumerator _WarmupLaser () {
			warmupLaser.gameObject.SetActive(false);
			if (shotCount > 0) {
				yield return new WaitForSeconds(shotCooldown);
			}
			warmupLaser.gameObject.SetActive(true);
			warmupLaser.Stop();
			warmupLaser.PlayFrom(0f);
			Sounds.Play(Sounds.Fx_DeathLaser, 0.3f, 0f, 0.7f);
			yield return new WaitForSeconds(0.8f);
			var closestPlayer = AppManager.Players.FindClosest(Pos, float.MaxValue);
			// With no player found the beam aims at the world origin.
			shotTarget = closestPlayer ? closestPlayer.Pos : Vector3.zero;
			yield return new WaitForSeconds(0.3f);
			Sounds.Play(Sounds.Fx_DeathLaser, 0.65f, 0f, 1.5f);
			StartCoroutine(_ShootShot());
			shotCount ++;
			WarmUpLaser();
		}

		IEnumerator _ShootShot () {
			// No shot is fired while the warm-up renderer is off screen.
			if (warmupLaser.GetComponent<Renderer>().isVisible == false ) {
				yield break;
			}

			var shot = Clone(shotPrefab, true);
			// This vector points from target to shot, so the beam is rotated to face away from the
			// target and then moves against the vector, toward the target.
			Vector3 vectorToTarget = shot.transform.position - shotTarget;
			float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
			shot.transform.eulerAngles = new Vector3(0, 0, angle);

			// The beam stretches along x at 25 units per second until its scale reaches 5, then
			// moves 0.05 units per frame for one second before being destroyed.
			while(shot.localScale.x < 5) {
				shot.localScale = new Vector2(shot.localScale.x + Time.deltaTime * 25f, 1f);
				yield return new WaitForEndOfFrame();
			}

			float t = 1f;
			vectorToTarget.Normalize();
			while(t > 0) {
				t -= Time.deltaTime;
				Vector3 shotPos = shot.transform.position - vectorToTarget * 0.05f;
				shot.transform.position = shotPos;
				yield return new WaitForEndOfFrame();
			}

			Destroy(shot.gameObject);

			yield return null;
		}
	}
}
