// Stand-in for Steamworks.NET (the Steam client, a sign-in and leaderboard service): the overlay, which only logs what it would show, and users' display names.
using UnityEngine;

namespace Steamworks
{
	public static class SteamFriends
	{
		public static void ActivateGameOverlayToStore(AppId_t nAppID, EOverlayToStoreFlag eFlag)
		{
			Debug.Log("Store overlay: app " + nAppID.m_AppId + " (" + eFlag + ")");
		}

		/// <summary>
		/// The display name of a user: the local user's own, or one the host gave with SteamHost.AddEntry;
		/// "[unknown]" for anyone else.
		/// </summary>
		public static string GetFriendPersonaName(ulong steamIDFriend)
		{
			if (steamIDFriend == SteamManager.SteamId) return SteamManager.UserName;
			string name;
			return SteamHost.names.TryGetValue(steamIDFriend, out name) ? name : "[unknown]";
		}
	}
}
