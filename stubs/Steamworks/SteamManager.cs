// Stand-in for the SteamManager script that comes with Steamworks.NET (the Steam client, a sign-in and leaderboard service): signed in as a fixed local user while SteamHost.Running.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	public static bool Initialized
	{
		get { return Steamworks.SteamHost.Running; }
	}

	public static ulong SteamId
	{
		get { return 76561190000000001UL; }
	}

	public static string UserName
	{
		get { return "Player"; }
	}
}
