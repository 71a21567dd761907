// Stand-in for the Unity engine (UnityEngine): Time (a fixed step per frame that the host advances) and Input (the keys the host holds).
using System.Collections.Generic;

namespace UnityEngine {
	public static class Time {
		internal static int s_FrameCount;
		static float s_Time;
		static float s_DeltaTime;
		static float s_UnscaledDeltaTime;
		static float s_Realtime;
		static float s_TimeScale = 1f;

		public static float time { get { return s_Time; } }
		public static float deltaTime { get { return s_DeltaTime; } }
		public static float smoothDeltaTime { get { return s_DeltaTime; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
		public static float realtimeSinceStartup { get { return s_Realtime; } }
		public static int frameCount { get { return s_FrameCount; } }

		public static float timeScale {
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		internal static void Advance(float step) {
			s_FrameCount++;
			s_UnscaledDeltaTime = step;
			s_Realtime += step;
			s_DeltaTime = step * s_TimeScale;
			s_Time += s_DeltaTime;
		}

		internal static void ResetState() {
			s_FrameCount = 0;
			s_Time = 0f;
			s_DeltaTime = 0f;
			s_UnscaledDeltaTime = 0f;
			s_Realtime = 0f;
			s_TimeScale = 1f;
		}
	}

	public static class Input {
		// Keys the host holds for the coming frames, and the state of this frame and the last.
		internal static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_Now = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_Before = new HashSet<KeyCode>();
		internal static readonly bool[] s_MouseHeld = new bool[3];
		static readonly bool[] s_MouseNow = new bool[3];
		static readonly bool[] s_MouseBefore = new bool[3];

		public static bool GetKey(KeyCode key) { return s_Now.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_Now.Contains(key) && !s_Before.Contains(key); }

		public static bool anyKeyDown {
			get {
				foreach (KeyCode k in s_Now) {
					if (!s_Before.Contains(k)) {
						return true;
					}
				}
				for (int i = 0; i < s_MouseNow.Length; i++) {
					if (s_MouseNow[i] && !s_MouseBefore[i]) {
						return true;
					}
				}
				return false;
			}
		}

		// The arrow keys give -1, 0 or 1; other axes (the mouse wheel) rest at 0.
		public static float GetAxis(string axisName) {
			if (axisName == "Horizontal") {
				return (GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) ? 1f : 0f);
			}
			if (axisName == "Vertical") {
				return (GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) ? 1f : 0f);
			}
			return 0f;
		}

		public static bool GetMouseButton(int button) {
			return button >= 0 && button < s_MouseNow.Length && s_MouseNow[button];
		}

		public static bool GetMouseButtonDown(int button) {
			return GetMouseButton(button) && !s_MouseBefore[button];
		}

		public static Vector3 acceleration { get { return Vector3.zero; } }

		// Called at the start of each frame: this frame's state becomes the last, the held keys the new.
		internal static void BeginFrame() {
			HashSet<KeyCode> t = s_Before;
			s_Before = s_Now;
			s_Now = t;
			s_Now.Clear();
			s_Now.UnionWith(s_Held);
			for (int i = 0; i < s_MouseNow.Length; i++) {
				s_MouseBefore[i] = s_MouseNow[i];
				s_MouseNow[i] = s_MouseHeld[i];
			}
		}

		internal static void ResetState() {
			s_Held.Clear();
			s_Now.Clear();
			s_Before.Clear();
			for (int i = 0; i < s_MouseNow.Length; i++) {
				s_MouseHeld[i] = false;
				s_MouseNow[i] = false;
				s_MouseBefore[i] = false;
			}
		}
	}
}
