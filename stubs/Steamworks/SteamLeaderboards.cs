// Stand-in for Steamworks.NET (the Steam client, a sign-in and leaderboard service): leaderboards, kept in memory for the
// process (SteamHost); each call answers at once with its result instead of through a call result.
using System.Collections.Generic;

namespace Steamworks
{
	public struct SteamLeaderboard_t
	{
		public ulong m_SteamLeaderboard;

		public SteamLeaderboard_t(ulong value)
		{
			m_SteamLeaderboard = value;
		}
	}

	public enum ELeaderboardUploadScoreMethod
	{
		k_ELeaderboardUploadScoreMethodNone = 0,
		k_ELeaderboardUploadScoreMethodKeepBest = 1,
		k_ELeaderboardUploadScoreMethodForceUpdate = 2
	}

	public enum ELeaderboardDataRequest
	{
		/// <summary>Global ranks from the range's start to its end, 1-based and inclusive.</summary>
		k_ELeaderboardDataRequestGlobal = 0,
		/// <summary>The local user and their friends, best first; the range is not used.</summary>
		k_ELeaderboardDataRequestFriends = 2
	}

	/// <summary>
	/// One user's row. m_hUGC is handle 0 when no file is attached.
	/// </summary>
	public struct LeaderboardEntry_t
	{
		public ulong m_steamIDUser;
		public int m_nGlobalRank;
		public int m_nScore;
		public UGCHandle_t m_hUGC;
	}

	public struct LeaderboardScoreUploaded_t
	{
		public bool m_bSuccess;
		public SteamLeaderboard_t m_hSteamLeaderboard;
		/// <summary>The score that was uploaded.</summary>
		public int m_nScore;
		/// <summary>False when keep-best kept an earlier, better score.</summary>
		public bool m_bScoreChanged;
		public int m_nGlobalRankNew;
		/// <summary>0 when the user had no entry before.</summary>
		public int m_nGlobalRankPrevious;
	}

	public static partial class SteamUserStats
	{
		/// <summary>
		/// The leaderboard of that name, created with this sort method and display type when there is none yet.
		/// </summary>
		public static SteamLeaderboard_t FindOrCreateLeaderboard(string pchLeaderboardName, ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType)
		{
			return SteamHost.FindOrCreate(pchLeaderboardName, eLeaderboardSortMethod, eLeaderboardDisplayType);
		}

		/// <summary>
		/// The leaderboard of that name; handle 0 when there is none.
		/// </summary>
		public static SteamLeaderboard_t FindLeaderboard(string pchLeaderboardName)
		{
			return SteamHost.FindBoard(pchLeaderboardName);
		}

		/// <summary>
		/// Uploads the local user's score. Keep-best leaves a better earlier score in place.
		/// </summary>
		public static LeaderboardScoreUploaded_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore)
		{
			var result = new LeaderboardScoreUploaded_t { m_hSteamLeaderboard = hSteamLeaderboard, m_nScore = nScore };
			var board = SteamHost.Get(hSteamLeaderboard);
			if (board == null) return result;
			ulong user = SteamManager.SteamId;
			result.m_bSuccess = true;
			result.m_nGlobalRankPrevious = RankOf(board, user);
			bool force = eLeaderboardUploadScoreMethod == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate;
			result.m_bScoreChanged = SteamHost.Upload(board, user, nScore, force);
			result.m_nGlobalRankNew = RankOf(board, user);
			return result;
		}

		/// <summary>
		/// Attaches a shared file to the local user's entry; false when the user has no entry on the board.
		/// </summary>
		public static bool AttachLeaderboardUGC(SteamLeaderboard_t hSteamLeaderboard, UGCHandle_t hUGC)
		{
			var board = SteamHost.Get(hSteamLeaderboard);
			var entry = board == null ? null : SteamHost.Find(board, SteamManager.SteamId);
			if (entry == null) return false;
			entry.ugc = hUGC;
			return true;
		}

		public static LeaderboardEntry_t[] DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
		{
			var rows = new List<LeaderboardEntry_t>();
			var board = SteamHost.Get(hSteamLeaderboard);
			if (board == null) return rows.ToArray();
			var ranked = SteamHost.Ranked(board);
			for (int i = 0; i < ranked.Count; i++) {
				int rank = i + 1;
				bool wanted;
				if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends) {
					wanted = ranked[i].steamId == SteamManager.SteamId || SteamHost.Friends.Contains(ranked[i].steamId);
				} else {
					wanted = rank >= nRangeStart && rank <= nRangeEnd;
				}
				if (wanted) rows.Add(Row(ranked[i], rank));
			}
			return rows.ToArray();
		}

		/// <summary>
		/// The entries of those users that have one, best first.
		/// </summary>
		public static LeaderboardEntry_t[] DownloadLeaderboardEntriesForUsers(SteamLeaderboard_t hSteamLeaderboard, ulong[] prgUsers)
		{
			var rows = new List<LeaderboardEntry_t>();
			var board = SteamHost.Get(hSteamLeaderboard);
			if (board == null) return rows.ToArray();
			var ranked = SteamHost.Ranked(board);
			for (int i = 0; i < ranked.Count; i++) {
				if (System.Array.IndexOf(prgUsers, ranked[i].steamId) != -1) rows.Add(Row(ranked[i], i + 1));
			}
			return rows.ToArray();
		}

		static int RankOf(SteamHost.Board board, ulong user)
		{
			return SteamHost.Ranked(board).FindIndex(e => e.steamId == user) + 1;
		}

		static LeaderboardEntry_t Row(SteamHost.Entry entry, int rank)
		{
			return new LeaderboardEntry_t { m_steamIDUser = entry.steamId, m_nGlobalRank = rank, m_nScore = entry.score, m_hUGC = entry.ugc };
		}
	}
}
