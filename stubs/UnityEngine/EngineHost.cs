// Stand-in for the Unity engine (UnityEngine): EngineHost, the stand-in's OWN host controls (not Unity API). Whoever plays the
// host (the tests, the example) steps frames, holds keys, sends contacts, registers scene set-ups and resets the world here.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class EngineHost {
		internal static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();

		static EngineHost() {
			PersistentDataPath = Path.Combine(Path.GetTempPath(), "EngineStandIn", "PersistentData");
		}

		// Raised by Reset, for library stand-ins that keep static state.
		public static event Action Resetting;

		// Raised once a frame after the Updates and coroutines, before LateUpdate.
		public static event Action FrameUpdate;

		public static float FrameTime { get { return 1f / 60f; } }

		public static RuntimePlatform Platform { get; set; } = RuntimePlatform.WindowsPlayer;
		public static string PersistentDataPath { get; set; }
		public static bool QuitRequested { get; set; }

		public static int ScreenWidth {
			get { return Screen.s_Width; }
			set { Screen.s_Width = value; }
		}

		public static int ScreenHeight {
			get { return Screen.s_Height; }
			set { Screen.s_Height = value; }
		}

		public static float ScreenDpi {
			get { return Screen.s_Dpi; }
			set { Screen.s_Dpi = value; }
		}

		// Drops every object without messages and puts the engine back to its start state.
		public static void Reset() {
			World.Clear();
			Time.ResetState();
			Input.ResetState();
			Screen.ResetState();
			Cursor.ResetState();
			Physics2D.ResetState();
			Random.ResetState();
			s_Scenes.Clear();
			Application.s_LoadedLevelName = "";
			QuitRequested = false;
			Platform = RuntimePlatform.WindowsPlayer;
			Action handler = Resetting;
			if (handler != null) {
				handler();
			}
		}

		public static void Step(int frames = 1) {
			for (int i = 0; i < frames; i++) {
				World.Frame(FrameTime);
			}
		}

		// Enough frames to cover the given seconds of unscaled time.
		public static void Run(float seconds) {
			Step((int)Math.Ceiling(seconds / FrameTime - 1e-4));
		}

		internal static void RaiseFrameUpdate() {
			Action handler = FrameUpdate;
			if (handler != null) {
				try {
					handler();
				} catch (Exception e) {
					Debug.LogError(e);
				}
			}
		}

		#region Input
		// Keys held from the next frame on (a key pressed now reads as "down" in the next Step).
		public static void Press(params KeyCode[] keys) {
			foreach (KeyCode k in keys) {
				Input.s_Held.Add(k);
			}
		}

		public static void Release(params KeyCode[] keys) {
			foreach (KeyCode k in keys) {
				Input.s_Held.Remove(k);
			}
		}

		public static void ReleaseAll() {
			Input.s_Held.Clear();
			for (int i = 0; i < Input.s_MouseHeld.Length; i++) {
				Input.s_MouseHeld[i] = false;
			}
		}

		public static void SetMouseButton(int button, bool down) {
			Input.s_MouseHeld[button] = down;
		}
		#endregion

		#region Scenes and prefabs
		// The set-up run when the named scene loads (the objects the scene file would hold).
		public static void RegisterScene(string name, Action setup) {
			s_Scenes[name] = setup;
		}

		// A prefab asset: outside the scene, no messages, not found by Find*. Parent children to it before adding
		// their components. Instantiate of it gives an active scene clone.
		public static GameObject Prefab(string name) {
			GameObject go = new GameObject(name);
			go.m_IsPrefab = true;
			return go;
		}
		#endregion

		#region Mouse
		// A click on the object (on its collider): OnMouseDown, then OnMouseUp, to its scripts.
		public static void Click(GameObject go) {
			SendMouse(go, "OnMouseDown");
			SendMouse(go, "OnMouseUp");
		}

		static void SendMouse(GameObject go, string message) {
			if (go == null || !go.activeInHierarchy) {
				return;
			}
			foreach (Component c in go.m_Components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (!ReferenceEquals(mb, null) && !mb.m_Destroyed && mb.m_Awoken) {
					World.Call(mb, MessageCache.Find(mb.GetType(), message));
				}
			}
		}
		#endregion

		#region Contacts
		public static void TriggerEnter(Collider2D a, Collider2D b) {
			Contact(a, b, false, m => m.OnTriggerEnter2D, true);
		}

		public static void TriggerStay(Collider2D a, Collider2D b) {
			Contact(a, b, false, m => m.OnTriggerStay2D, true);
		}

		// Sent while both still exist, even if one was disabled meanwhile.
		public static void TriggerExit(Collider2D a, Collider2D b) {
			Contact(a, b, false, m => m.OnTriggerExit2D, false);
		}

		public static void CollisionEnter(Collider2D a, Collider2D b) {
			Contact(a, b, true, m => m.OnCollisionEnter2D, true);
		}

		public static void CollisionStay(Collider2D a, Collider2D b) {
			Contact(a, b, true, m => m.OnCollisionStay2D, true);
		}

		// Each side's scripts hear of the other side.
		static void Contact(Collider2D a, Collider2D b, bool collision, Func<MessageCache, System.Reflection.MethodInfo> pick, bool mustBeLive) {
			if (a == null || b == null) {
				return;
			}
			if (mustBeLive && (!Live(a) || !Live(b))) {
				return;
			}
			World.SendContact(a, collision ? (object)new Collision2D(b) : b, pick);
			if (a != null && b != null) {
				World.SendContact(b, collision ? (object)new Collision2D(a) : a, pick);
			}
		}

		static bool Live(Collider2D c) {
			return c.enabled && c.gameObject.activeInHierarchy;
		}
		#endregion
	}
}
