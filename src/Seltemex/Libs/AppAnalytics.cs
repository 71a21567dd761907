/*
 * Records each analytics call as an Event, with its name and key-value pairs, and appends it to
 * the static events list in call order.
 */
using System.Collections.Generic;

namespace Seltemex.Libs
{
	/// <summary>
	/// Gameplay analytics. Events are only recorded here, in order, named after the
	/// methods; nothing is sent anywhere.
	/// </summary>
	public static class AppAnalytics
	{
		public class Event
		{
			public string name;
			public Dictionary<string, object> values = new Dictionary<string, object>();

			public override string ToString()
			{
				var parts = new List<string>();
				// Pairs are listed in the dictionary's enumeration order, e.g. KillBoss(2) prints
				// "KillBoss(boss=2)".
				foreach(var pair in values) parts.Add(pair.Key + "=" + pair.Value);
				return name + "(" + string.Join(", ", parts) + ")";
			}
		}

		public static readonly List<Event> events = new List<Event>();

		public static void KillBoss(int boss)
		{
			Record("KillBoss", "boss", boss);
		}

		public static void MissionStart(string scene, bool isRestart)
		{
			Record("MissionStart", "scene", scene, "restart", isRestart);
		}

		public static void CollectCoins(string scene, int count)
		{
			Record("CollectCoins", "scene", scene, "count", count);
		}

		public static void TimePlayed(float time)
		{
			Record("TimePlayed", "time", time);
		}

		public static void PlayerKilled(string scene)
		{
			Record("PlayerKilled", "scene", scene);
		}

		public static void GhostDownloaded(string scene)
		{
			Record("GhostDownloaded", "scene", scene);
		}

		static void Record(string name, params object[] keysAndValues)
		{
			var e = new Event { name = name };
			// Arguments are read two at a time as a key and its value, e.g. MissionStart("Boss1",
			// true) stores scene=Boss1 and restart=True. An odd trailing key is dropped, a
			// repeated key keeps its last value, and a key that is not a string throws
			// InvalidCastException.
			for(int i = 0; i + 1 < keysAndValues.Length; i += 2) {
				e.values[(string)keysAndValues[i]] = keysAndValues[i + 1];
			}
			events.Add(e);
		}
	}
}
