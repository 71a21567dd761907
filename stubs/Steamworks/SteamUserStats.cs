// Stand-in for Steamworks.NET (the Steam client, a sign-in and leaderboard service): the local user's achievements, kept in memory for the process (leaderboards: SteamLeaderboards.cs).
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
	public static partial class SteamUserStats
	{
		static readonly HashSet<string> achieved = new HashSet<string>();

		static SteamUserStats()
		{
			EngineHost.Resetting += () => achieved.Clear();
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = achieved.Contains(pchName);
			return true;
		}

		public static bool SetAchievement(string pchName)
		{
			achieved.Add(pchName);
			return true;
		}

		public static bool ClearAchievement(string pchName)
		{
			achieved.Remove(pchName);
			return true;
		}

		/// <summary>
		/// Sends the changed stats to the service; here they are already kept.
		/// </summary>
		public static bool StoreStats()
		{
			return true;
		}
	}
}
