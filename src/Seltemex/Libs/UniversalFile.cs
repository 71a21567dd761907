using System.IO;
using Seltemex.Core;

namespace Seltemex.Libs
{
	/// <summary>
	/// Saves objects to files and loads them back, through Serializer.
	/// </summary>
	public class UniversalFile
	{
		public static UniversalFile Instance = new UniversalFile();

		/// <summary>
		/// Writes obj to path, creating its folder, and returns the bytes written.
		/// </summary>
		public byte[] Save<T>(T obj, string path, bool compact)
		{
			byte[] bytes = Serializer.Serialize(obj, compact);
			string folder = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
			File.WriteAllBytes(path, bytes);
			return bytes;
		}

		/// <summary>
		/// default(T) when there is no file at path.
		/// </summary>
		public T Load<T>(string path, bool compact)
		{
			if (!File.Exists(path)) return default(T);
			return Serializer.Deserialize<T>(File.ReadAllBytes(path), compact);
		}
	}
}
