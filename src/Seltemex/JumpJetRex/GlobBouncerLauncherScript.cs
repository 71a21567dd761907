/*
 * Spawns clones of a child GlobBouncerScript template in groups of one, two opposite, or four at
 * right angles. Start spawns one group at a fixed spawnAngle, or initialSpawnCount groups at
 * random angles. It then adds a group every spawnRate seconds. Update prunes destroyed clones so
 * that maxGobs counts only live ones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
	public class GlobBouncerLauncherScript : GameBehavior
	{
		public enum ShotType
		{
			Normal,
			TwoWay,
			FourWay
		}

		private List<GlobBouncerScript> instances = new List<GlobBouncerScript>();

		public ShotType shotType;

		private GlobBouncerScript bouncerPrefab;

		public int initialSpawnCount = 4;

		public float spawnRate = 1f;

		public int spawnAngle = -1;

		public int maxGobs = 4;

		public int maxBounces = -1;

		private void Start()
		{
			bouncerPrefab = this.GetComponentInChildren<GlobBouncerScript>(true, null);
			if (spawnAngle != -1)
			{
				AddGlobs();
			}
			else
			{
				int spawnCount = initialSpawnCount;
				// The post-decrement runs the body exactly initialSpawnCount times; for example, 4
				// gives four groups.
				while (spawnCount-- > 0)
				{
					AddGlobs();
				}
			}
			if (spawnRate > 0f)
			{
				StartCoroutine(_WaitAndSpawn());
			}
		}

		private void AddGlobs()
		{
			// The integer Random.Range excludes its maximum, so random angles are 0 to 358.
			int angle = ((spawnAngle == -1) ? Random.Range(0, 359) : spawnAngle);
			AddGlob(angle);
			if (shotType == ShotType.TwoWay)
			{
				angle += 180;
				AddGlob(angle);
			}
			else if (shotType == ShotType.FourWay)
			{
				// Starting from 30, a four-way group gets 30, 120, 210 and 300 degrees.
				angle += 90;
				AddGlob(angle);
				angle += 90;
				AddGlob(angle);
				angle += 90;
				AddGlob(angle);
			}
		}

		private void AddGlob(int angle)
		{
			// maxGobs of 0 or less means no cap. Each glob is checked separately, so the cap can
			// cut a group short.
			if (maxGobs <= 0 || instances.Count < maxGobs)
			{
				GlobBouncerScript bouncer = this.Clone<GlobBouncerScript>(bouncerPrefab, true, null);
				bouncer.startAngle = angle;
				bouncer.maxBounces = maxBounces;
				instances.Add(bouncer);
			}
		}

		private IEnumerator _WaitAndSpawn()
		{
			while (true)
			{
				yield return new WaitForSeconds(spawnRate);
				AddGlobs();
			}
		}

		private void Update()
		{
			int i = instances.Count;
			while (i-- > 0)
			{
				// Unity's == null is true for destroyed objects. Walking backward keeps the
				// remaining indices valid after RemoveAt.
				if (instances[i] == null)
				{
					instances.RemoveAt(i);
				}
			}
		}
	}
}
