/*
 * Hides both lasers around a galaxy boss planet once the save records at least one star collected
 * for its level, and forwards the star count from the child planet script.
 */
using UnityEngine;

namespace Seltemex.JumpJetRex
{
	public class GalaxyBossPlanetScript : MonoBehaviour
	{
		public Transform laser0, laser1;
		[HideInInspector]
		public LevelData levelData;

		public GalaxyPlanetScript planetScript;

		void Start()
		{
			planetScript = GetComponentInChildren<GalaxyPlanetScript>();
			levelData = planetScript.LevelData;
		}

		void Update()
		{
			if (laser0.gameObject.activeSelf && AppManager.CurrentSave.NumStarsCollected(planetScript.LevelData) > 0)
			{
				laser0.gameObject.SetActive(false);
				laser1.gameObject.SetActive(false);
			}
		}

		public int NumStarsCollected
		{
			get { return planetScript.NumStarsCollected; }
		}
	}
}
