using System.Collections.Generic;

namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// Gameplay statistics. Jumps, dashes, drops, rockets, deaths and robo kills go to the saved
	/// lifetime counters (AppStats); the others are counted in memory for the running session.
	/// </summary>
	public static class Stats
	{
		public static MissionStats mission = new MissionStats();

		public static int numCorpsesDropped;
		public static int numPatrollersStunned;
		public static int numSwitchesTriggeredByJets;
		public static int numMaxCombos;
		public static float longestMaxCombo;
		public static readonly Dictionary<LauncherBulletScript.BulletType, int> bulletsDestroyed = new Dictionary<LauncherBulletScript.BulletType, int>();

		public static void Jump()
		{
			AppManager.SaveData.Stats.numJumps++;
		}

		public static void Dash()
		{
			AppManager.SaveData.Stats.numDashes++;
		}

		public static void Drop()
		{
			AppManager.SaveData.Stats.numDrops++;
		}

		public static void Rocket()
		{
			AppManager.SaveData.Stats.numRockets++;
		}

		public static void DropCorpse()
		{
			numCorpsesDropped++;
		}

		public static void PlayerDied()
		{
			AppManager.SaveData.Stats.numDeaths++;
		}

		public static void RoboKilled()
		{
			AppManager.SaveData.Stats.numRobosKilled++;
		}

		public static void StunPatroller()
		{
			numPatrollersStunned++;
		}

		public static void SwitchTriggeredByJets()
		{
			numSwitchesTriggeredByJets++;
		}

		public static void BulletDestroyed(LauncherBulletScript.BulletType type)
		{
			int count;
			bulletsDestroyed.TryGetValue(type, out count);
			bulletsDestroyed[type] = count + 1;
		}

		public static void MaxComboStarted()
		{
			numMaxCombos++;
		}

		/// <summary>
		/// duration is how long the max combo lasted, in game seconds.
		/// </summary>
		public static void MaxComboEnded(float duration)
		{
			if(duration > longestMaxCombo) longestMaxCombo = duration;
		}
	}

	/// <summary>
	/// Statistics of the mission being played. numRetries counts its restarts.
	/// </summary>
	public class MissionStats
	{
		public int numRetries;
	}
}
