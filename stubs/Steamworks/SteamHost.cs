// Stand-in for Steamworks.NET (the Steam client, a sign-in and leaderboard service): SteamHost, the stand-in's OWN service side (not Steamworks API).
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
	/// <summary>
	/// What the service holds, in memory for the process: leaderboards, shared files, other users' names and the
	/// local user's friends. The host adds other users' scores here and sets who the local user's friends are.
	/// </summary>
	public static class SteamHost
	{
		internal class Board
		{
			public string name;
			public ELeaderboardSortMethod sortMethod;
			public ELeaderboardDisplayType displayType;
			public readonly List<Entry> entries = new List<Entry>();
		}

		internal class Entry
		{
			public ulong steamId;
			public int score;
			/// <summary>When the score was last written; breaks ties, the earlier first.</summary>
			public long uploadOrder;
			public UGCHandle_t ugc;
		}

		/// <summary>A leaderboard's handle is its index here plus one, so 0 means "no leaderboard".</summary>
		internal static readonly List<Board> boards = new List<Board>();
		internal static readonly Dictionary<ulong, byte[]> sharedFiles = new Dictionary<ulong, byte[]>();
		internal static readonly Dictionary<string, byte[]> localFiles = new Dictionary<string, byte[]>();
		internal static readonly Dictionary<ulong, string> names = new Dictionary<ulong, string>();
		static long uploads;
		static ulong lastFileHandle;

		/// <summary>
		/// The local user's friends, by Steam id; the Friends request serves their entries and the user's own.
		/// </summary>
		public static readonly HashSet<ulong> Friends = new HashSet<ulong>();

		/// <summary>
		/// Whether the Steam client is up (SteamManager.Initialized); the host sets it false for a machine without Steam.
		/// </summary>
		public static bool Running = true;

		static SteamHost()
		{
			EngineHost.Resetting += () => {
				boards.Clear();
				sharedFiles.Clear();
				localFiles.Clear();
				names.Clear();
				Friends.Clear();
				uploads = 0;
				lastFileHandle = 0;
				Running = true;
			};
		}

		/// <summary>
		/// Sets another user's score on a leaderboard (created ascending if it doesn't exist yet), as if that
		/// user had uploaded it with force-update; the ghost bytes, when given, are shared as that user's file
		/// and attached to the entry.
		/// </summary>
		public static void AddEntry(string board, ulong steamId, string name, int score, byte[] ghost = null)
		{
			var b = boards[(int)FindOrCreate(board, ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending,
				ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric).m_SteamLeaderboard - 1];
			names[steamId] = name;
			Upload(b, steamId, score, true);
			if (ghost != null) Find(b, steamId).ugc = Share(ghost);
		}

		internal static SteamLeaderboard_t FindOrCreate(string name, ELeaderboardSortMethod sortMethod, ELeaderboardDisplayType displayType)
		{
			var handle = FindBoard(name);
			if (handle.m_SteamLeaderboard != 0) return handle;
			boards.Add(new Board { name = name, sortMethod = sortMethod, displayType = displayType });
			return new SteamLeaderboard_t((ulong)boards.Count);
		}

		internal static SteamLeaderboard_t FindBoard(string name)
		{
			for (int i = 0; i < boards.Count; i++) {
				if (boards[i].name == name) return new SteamLeaderboard_t((ulong)(i + 1));
			}
			return new SteamLeaderboard_t(0);
		}

		internal static Board Get(SteamLeaderboard_t handle)
		{
			ulong i = handle.m_SteamLeaderboard;
			return i >= 1 && i <= (ulong)boards.Count ? boards[(int)i - 1] : null;
		}

		internal static Entry Find(Board board, ulong steamId)
		{
			return board.entries.Find(e => e.steamId == steamId);
		}

		/// <summary>
		/// True when a is a better score than b on this board: lower for ascending boards, higher for descending.
		/// </summary>
		internal static bool IsBetter(Board board, int a, int b)
		{
			return board.sortMethod == ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending ? a > b : a < b;
		}

		/// <summary>
		/// Writes the user's score; without force only a better one replaces the user's entry. True when written.
		/// </summary>
		internal static bool Upload(Board board, ulong steamId, int score, bool force)
		{
			var entry = Find(board, steamId);
			if (entry == null) {
				entry = new Entry { steamId = steamId };
				board.entries.Add(entry);
			} else if (!force && !IsBetter(board, score, entry.score)) {
				return false;
			}
			entry.score = score;
			entry.uploadOrder = ++uploads;
			return true;
		}

		/// <summary>
		/// The entries best first, ties in upload order.
		/// </summary>
		internal static List<Entry> Ranked(Board board)
		{
			var list = new List<Entry>(board.entries);
			list.Sort((a, b) => {
				if (a.score != b.score) return IsBetter(board, a.score, b.score) ? -1 : 1;
				return a.uploadOrder.CompareTo(b.uploadOrder);
			});
			return list;
		}

		internal static UGCHandle_t Share(byte[] bytes)
		{
			var handle = new UGCHandle_t(++lastFileHandle);
			sharedFiles[handle.m_UGCHandle] = (byte[])bytes.Clone();
			return handle;
		}
	}
}
