/*
 * Lists the prefab references, set in the inspector, that the player uses for jetshots, poofs,
 * corpses, globs and the ghost; it holds no logic.
 */
using UnityEngine;

namespace Seltemex.JumpJetRex.Player
{
	[System.Serializable]
	public class PlayerPrefabs
	{
		public Transform JetshotPrefab;
		public Transform JetshotProjectilePrefab;
		public Transform poofPrefab;
		public Transform corpsePrefab;
		public Transform airPoofPrefab;
		public Transform airPoofSmallPrefab;
		public Transform ghostPrefab;
		public Transform globDeath;
		public Transform corpseGlob;
    }
}
