using System.Text;
using FullSerializer;
using UnityEngine;

namespace Seltemex.Core
{
	/// <summary>
	/// Objects to UTF-8 JSON bytes and back through FullSerializer. compact writes the JSON on
	/// one line (ghosts, console saves); otherwise it is indented for reading.
	/// </summary>
	public static class Serializer
	{
		static fsSerializer serializer;

		static fsSerializer Fs
		{
			get {
				if (serializer == null) serializer = new fsSerializer();
				return serializer;
			}
		}

		public static byte[] Serialize<T>(T obj, bool compact)
		{
			fsData data;
			var result = Fs.TrySerialize(typeof(T), obj, out data);
			if (result.Failed) Debug.LogWarning("[Serializer] " + typeof(T).Name + ": " + result.FormattedMessages);
			string json = compact ? fsJsonPrinter.CompressedJson(data) : fsJsonPrinter.PrettyJson(data);
			return Encoding.UTF8.GetBytes(json);
		}

		/// <summary>
		/// default(T) when the bytes are not JSON; members the data lacks keep their defaults.
		/// </summary>
		public static T Deserialize<T>(byte[] bytes, bool compact)
		{
			fsData data;
			var result = fsJsonParser.Parse(Encoding.UTF8.GetString(bytes), out data);
			if (result.Failed) {
				Debug.LogError("[Serializer] " + typeof(T).Name + ": " + result.FormattedMessages);
				return default(T);
			}
			object obj = null;
			result = Fs.TryDeserialize(data, typeof(T), ref obj);
			if (result.Failed) Debug.LogWarning("[Serializer] " + typeof(T).Name + ": " + result.FormattedMessages);
			return obj == null ? default(T) : (T)obj;
		}
	}
}
