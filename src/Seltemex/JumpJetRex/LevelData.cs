using System;
using System.Collections.Generic;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// One row of the level table (Resources/LevelData.xml), looked up by scene file name, e.g. "Boss1.unity".
	/// </summary>
	[Serializable]
	public class LevelData
	{
		public string name;
		public string scene;
		public bool isTimedLevel;
		public float targetTime;
		public float numStarsRequired;
		public int numTreasures;
		public string bgMusic;
		public CameraMode cameraMode;
		public float cameraScrollSpeed;
		public bool skipWarpIn;
		public List<object> hiddenCoins = new List<object>();
		public List<HiddenCollectible> hiddenPosters = new List<HiddenCollectible>();

		public LevelData() {
		}

		public LevelData(string scene) {
			this.scene = scene;
			this.name = SceneName;
		}

		/// <summary>
		/// The scene name as Application.loadedLevelName gives it: the file name without ".unity".
		/// </summary>
		public string SceneName {
			get {
				if (scene == null) return null;
				return scene.EndsWith(".unity") ? scene.Substring(0, scene.Length - ".unity".Length) : scene;
			}
		}

		/// <summary>
		/// The target time in whole seconds, as the clock and the time star show it.
		/// </summary>
		public int AdjustedTargetTime {
			get { return Mathf.CeilToInt(targetTime); }
		}
	}

	/// <summary>
	/// A poster hidden in a level, listed in the level table.
	/// </summary>
	[Serializable]
	public class HiddenCollectible
	{
		public CollectibleType type;
	}
}
