// Stand-in for Steamworks.NET (the Steam client, a sign-in and leaderboard service): the local user's cloud files and
// shared files (user-generated content), in memory for the process; answers at once instead of through call results.
namespace Steamworks
{
	public static class SteamRemoteStorage
	{
		/// <summary>
		/// Writes the first cubData bytes as the local user's file pchFile, replacing an earlier one.
		/// </summary>
		public static bool FileWrite(string pchFile, byte[] pvData, int cubData)
		{
			var bytes = new byte[cubData];
			System.Array.Copy(pvData, bytes, cubData);
			SteamHost.localFiles[pchFile] = bytes;
			return true;
		}

		/// <summary>
		/// Shares the file as it is now and gives its handle; handle 0 when the user has no such file.
		/// </summary>
		public static UGCHandle_t FileShare(string pchFile)
		{
			byte[] bytes;
			if (!SteamHost.localFiles.TryGetValue(pchFile, out bytes)) return new UGCHandle_t(0);
			return SteamHost.Share(bytes);
		}

		/// <summary>
		/// The shared file's bytes (a copy); null for an unknown handle.
		/// </summary>
		public static byte[] UGCDownload(UGCHandle_t hContent)
		{
			byte[] bytes;
			if (!SteamHost.sharedFiles.TryGetValue(hContent.m_UGCHandle, out bytes)) return null;
			return (byte[])bytes.Clone();
		}
	}
}
