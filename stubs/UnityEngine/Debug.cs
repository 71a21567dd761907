// Stand-in for the Unity engine (UnityEngine): Debug, logging to the console.
using System;

namespace UnityEngine {
	public static class Debug {
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message) {
			Console.Out.WriteLine("" + message);
		}

		public static void LogWarning(object message) {
			Console.Out.WriteLine("" + message);
		}

		public static void LogError(object message) {
			Console.Out.WriteLine("Error: " + message);
		}
	}
}
