using System.Collections.Generic;

namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// Gameplay statistics, counted in memory for the running session. The lifetime counters that
	/// are saved are AppStats'.
	/// </summary>
	public static class Stats
	{
		public static MissionStats mission = new MissionStats();

		public static int numJumps;
		public static int numDashes;
		public static int numDrops;
		public static int numRockets;
		public static int numCorpsesDropped;
		public static int numDeaths;
		public static int numRobosKilled;
		public static int numPatrollersStunned;
		public static int numSwitchesTriggeredByJets;
		public static int numMaxCombos;
		public static float longestMaxCombo;
		public static readonly Dictionary<LauncherBulletScript.BulletType, int> bulletsDestroyed = new Dictionary<LauncherBulletScript.BulletType, int>();

		public static void Jump()
		{
			numJumps++;
		}

		public static void Dash()
		{
			numDashes++;
		}

		public static void Drop()
		{
			numDrops++;
		}

		public static void Rocket()
		{
			numRockets++;
		}

		public static void DropCorpse()
		{
			numCorpsesDropped++;
		}

		public static void PlayerDied()
		{
			numDeaths++;
		}

		public static void RoboKilled()
		{
			numRobosKilled++;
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
