using System;
using System.Collections.Generic;
using Seltemex.Core;
using Steamworks;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// The game's leaderboards on Steam: one per level (named after the level) and one per game mode. Steam keeps
	/// whole-number scores, so a posted time goes up as whole milliseconds and comes back in HighscoreEntry.score
	/// as seconds again; a posted ghost run is shared as a file and attached to the player's entry. Boards the
	/// game posts to without creating them first sort ascending, the fastest time first.
	/// </summary>
	public static class Highscores
	{
		public enum Type { Global, Friends }
		public enum UpdateMethod { keepBest, forceUpdate }

		public static string AdventureLeaderboard = "Adventure";
		public static string RageQuitLeaderboard = "RageQuitRex";
		public static string SpeedRunLeaderboard = "SpeedRun";

		/// <summary>
		/// Players in the current mission, set by GameManager; a run with more than one player is not posted.
		/// </summary>
		public static int numPlayers = 1;

		public static bool IsInitialized
		{
			get { return SteamManager.Initialized; }
		}

		/// <summary>
		/// Finds the leaderboard or creates it with this sort and display; onDone gets its handle.
		/// </summary>
		public static void CreateLeaderboard(string name, ELeaderboardSortMethod sortMethod, ELeaderboardDisplayType displayType, Action<object> onDone)
		{
			onDone(SteamUserStats.FindOrCreateLeaderboard(name, sortMethod, displayType));
		}

		/// <summary>
		/// The local player's entry, or null when they have none on this board.
		/// </summary>
		public static void GetOwnScore(string leaderboard, Action<HighscoreEntry> callback)
		{
			var rows = SteamUserStats.DownloadLeaderboardEntriesForUsers(SteamUserStats.FindLeaderboard(leaderboard), new ulong[] { SteamManager.SteamId });
			callback(rows.Length > 0 ? ToEntry(rows[0]) : null);
		}

		/// <summary>
		/// Global: ranks rowStart to rowEnd (1-based, inclusive; a start below 1 begins at 1). Friends: the player
		/// and their friends, with their global ranks. With users given, just those users' entries. Best first.
		/// </summary>
		public static void GetScores(string leaderboard, Type type, int rowStart, int rowEnd, List<ulong> users, Action<List<HighscoreEntry>> callback)
		{
			var board = SteamUserStats.FindLeaderboard(leaderboard);
			LeaderboardEntry_t[] rows;
			if (users != null) {
				rows = SteamUserStats.DownloadLeaderboardEntriesForUsers(board, users.ToArray());
			} else if (type == Type.Friends) {
				rows = SteamUserStats.DownloadLeaderboardEntries(board, ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends, rowStart, rowEnd);
			} else {
				rows = SteamUserStats.DownloadLeaderboardEntries(board, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, rowStart, rowEnd);
			}
			var entries = new List<HighscoreEntry>();
			foreach (var row in rows) entries.Add(ToEntry(row));
			callback(entries);
		}

		/// <summary>
		/// Downloads the ghost run shared under the handle by the user steamId; null when it can't be had.
		/// </summary>
		public static void GetSteamGhost(UGCHandle_t handle, ulong steamId, Action<GhostRideData> callback)
		{
			var ghost = DownloadGhost(handle);
			if (ghost == null) Debug.LogWarning("[Highscores] No ghost run from user " + steamId + " (file " + handle.m_UGCHandle + ")");
			callback(ghost);
		}

		/// <summary>
		/// The ghost runs attached to those users' entries on the board, best first; users without one are left out.
		/// </summary>
		public static void GetSteamGhostsForUsers(string leaderboard, List<ulong> users, Action<List<GhostRideData>> callback)
		{
			var ghosts = new List<GhostRideData>();
			var rows = SteamUserStats.DownloadLeaderboardEntriesForUsers(SteamUserStats.FindLeaderboard(leaderboard), users.ToArray());
			foreach (var row in rows) {
				var ghost = DownloadGhost(row.m_hUGC);
				if (ghost != null) ghosts.Add(ghost);
			}
			callback(ghosts);
		}

		/// <summary>
		/// Posts the local player's time in seconds. keepBest keeps an earlier better time, and then the ghost is
		/// not uploaded either; otherwise the ghost bytes (a serialized GhostRideData), when given, are shared and
		/// attached to the entry. The callback gets the player's entry as it now stands (the score kept and its
		/// rank), or null when nothing was posted. showGui writes the outcome to the log for the player.
		/// </summary>
		public static void PostTime(string leaderboard, float time, byte[] ghost, UpdateMethod method, Action<HighscoreEntry> callback, bool showGui = false)
		{
			if (numPlayers > 1) {
				if (showGui) Debug.Log("[Highscores] Runs with " + numPlayers + " players are not posted");
				callback(null);
				return;
			}
			var board = SteamUserStats.FindOrCreateLeaderboard(leaderboard, ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeTimeMilliSeconds);
			var uploadMethod = method == UpdateMethod.keepBest ? ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest : ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate;
			var result = SteamUserStats.UploadLeaderboardScore(board, uploadMethod, Mathf.RoundToInt(time * 1000));
			if (!result.m_bSuccess) {
				callback(null);
				return;
			}
			if (result.m_bScoreChanged && ghost != null) {
				string file = leaderboard + ".ghost";
				SteamRemoteStorage.FileWrite(file, ghost, ghost.Length);
				SteamUserStats.AttachLeaderboardUGC(board, SteamRemoteStorage.FileShare(file));
			}
			if (showGui) {
				Debug.Log("[Highscores] " + leaderboard + ": " + (result.m_bScoreChanged ? "new best " + time : "best kept") + ", rank " + result.m_nGlobalRankNew);
			}
			GetOwnScore(leaderboard, callback);
		}

		static GhostRideData DownloadGhost(UGCHandle_t handle)
		{
			var bytes = SteamRemoteStorage.UGCDownload(handle);
			return bytes == null ? null : Serializer.Deserialize<GhostRideData>(bytes, true);
		}

		static HighscoreEntry ToEntry(LeaderboardEntry_t row)
		{
			return new HighscoreEntry {
				displayName = SteamFriends.GetFriendPersonaName(row.m_steamIDUser),
				rank = row.m_nGlobalRank,
				score = row.m_nScore / 1000f,
				steamId = row.m_steamIDUser,
				steamUgcHandle = row.m_hUGC.m_UGCHandle
			};
		}
	}
}
