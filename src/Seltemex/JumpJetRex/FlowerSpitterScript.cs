/*
 * Makes a flower periodically play a shoot animation and then spit out a seed cluster. Update
 * fires once GameManager.Time reaches nextShotTime, which is startDelay after Start and then every
 * cooldown. When the shoot animation completes, the flower returns to idle and launches a prefab.
 * _ShootSeed spawns the prefab at launchPoint and tweens it to shotPoint over one second with
 * DOTween while spinning it. It then calls ShootSeeds and destroys the seed holder 0.25 seconds
 * later.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Seltemex.JumpJetRex
{
	public class FlowerSpitterScript : GameBehavior
	{
		public float cooldown = 4f;

		public Transform seedsNormalPrefab;

		public Transform seedsDiagonalPrefab;

		public Transform launchPoint;

		public Transform shotPoint;

		public float startDelay;

		private float nextShotTime;

		private int shotCount = 0;

		public bool randomRotation = true;

		private string idleAnim;

		private string shootAnim;

		private void Start()
		{
			animator = GetComponentInChildren<tk2dSpriteAnimator>();
			nextShotTime = GameManager.Time + startDelay;
			// randomRotation also selects the purple animations; when true, the idle clip is
			// "FlowerIdlePurple".
			string suffix = (randomRotation ? "Purple" : string.Empty);
			idleAnim = $"FlowerIdle{suffix}";
			shootAnim = $"FlowerShoot{suffix}";
			if (animator)
			{
				animator.Play(idleAnim);
			}
		}

		private void Update()
		{
			if (GameManager.Time >= nextShotTime && animator != null)
			{
				nextShotTime = GameManager.Time + cooldown;
				animator.Play(shootAnim);
				animator.AnimationCompleted = delegate
				{
					animator.Play(idleAnim);
					shotCount++;
					// Without randomRotation the prefabs alternate: shot 1 uses the normal prefab,
					// shot 2 the diagonal one, shot 3 the normal one, and so on.
					Transform prefab = ((shotCount % 2 == 0) ? seedsDiagonalPrefab : seedsNormalPrefab);
					if (randomRotation)
					{
						prefab = seedsDiagonalPrefab;
					}
					StartCoroutine(_ShootSeed(prefab));
				};
			}
		}

		private IEnumerator _ShootSeed(Transform prefab)
		{
			Vector3 launchPos = launchPoint.transform.position;
			Vector3 shotPos = shotPoint.transform.position;
			Transform seeds = this.Instantiate(prefab, launchPoint.position, Quaternion.identity);
			FlowerSpitterSeedScript seedScript = seeds.GetComponentInChildren<FlowerSpitterSeedScript>();
			seeds.transform.parent = base.transform;
			seedScript.isPurpleSeed = randomRotation;
			float t = 0f;
			// This value is added to the z angle once per frame, so 0 leaves the seeds unrotated.
			float rotationSpeed = (randomRotation ? Random.Range(0.5f, 3f) : 0f);
			float duration = 1f;
			// The tween moves the holder while the loop below only rotates it; both run for the
			// same one-second duration.
			seeds.transform.DOMove(shotPos, duration).SetEase(Ease.OutCubic);
			while (t < duration)
			{
				t += Time.deltaTime;
				Vector3 rot = seeds.transform.eulerAngles;
				rot.z += rotationSpeed;
				seeds.transform.eulerAngles = rot;
				yield return null;
			}
			seedScript.ShootSeeds();
			yield return new WaitForSeconds(0.25f);
			// ShootSeeds has already moved the seeds under the shared container, so destroying the
			// holder leaves them flying.
			Destroy(seedScript.gameObject);
		}
	}
}
