// Stand-in for the Unity engine (UnityEngine): Application (levels, platform, paths, quit), AsyncOperation and Resources.
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine {
	public static class Application {
		internal static string s_LoadedLevelName = "";

		public static string loadedLevelName { get { return s_LoadedLevelName; } }

		// At the end of the frame: everything not kept with DontDestroyOnLoad goes, then the scene's set-up runs.
		public static void LoadLevel(string name) {
			World.pendingLoads.Add(new World.LevelLoad(name, false, null));
		}

		// Done at the end of the frame, keeping what is there.
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) {
			AsyncOperation op = new AsyncOperation();
			World.pendingLoads.Add(new World.LevelLoad(levelName, true, op));
			return op;
		}

		public static bool CanStreamedLevelBeLoaded(string levelName) {
			return levelName != null && EngineHost.s_Scenes.ContainsKey(levelName);
		}

		public static RuntimePlatform platform { get { return EngineHost.Platform; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }

		// Made if missing, as the engine does.
		public static string persistentDataPath {
			get {
				string path = EngineHost.PersistentDataPath;
				Directory.CreateDirectory(path);
				return path;
			}
		}

		// The game's data folder, beside the persistent one.
		public static string dataPath {
			get {
				string parent = Path.GetDirectoryName(Path.GetFullPath(EngineHost.PersistentDataPath).TrimEnd('/', '\\'));
				return Path.Combine(parent ?? ".", "Data");
			}
		}

		public static void OpenURL(string url) {
			Debug.Log("OpenURL: " + url);
		}

		public static void Quit() {
			EngineHost.QuitRequested = true;
		}
	}

	public class AsyncOperation {
		bool m_Done;

		public bool isDone { get { return m_Done; } }

		internal void Complete() {
			m_Done = true;
		}
	}

	// Only text assets exist here: art and sound are missing and load as null.
	public static class Resources {
		public static T Load<T>(string path) where T : Object {
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance) {
			if (path == null || !systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) {
				return null;
			}
			string file = FindFile(path);
			if (file == null) {
				return null;
			}
			TextAsset asset = new TextAsset(File.ReadAllBytes(file));
			asset.name = Path.GetFileName(path);
			return asset;
		}

		// `Resources/<path>.<any extension>` beside the game's assembly.
		static string FindFile(string path) {
			Assembly entry = Assembly.GetEntryAssembly();
			string[] roots = {
				entry != null && entry.Location.Length > 0 ? Path.GetDirectoryName(entry.Location) : null,
				AppContext.BaseDirectory
			};
			foreach (string root in roots) {
				if (root == null) {
					continue;
				}
				string full = Path.Combine(root, "Resources", path.Replace('\\', '/'));
				string dir = Path.GetDirectoryName(full);
				if (!Directory.Exists(dir)) {
					continue;
				}
				string[] files = Directory.GetFiles(dir, Path.GetFileName(full) + ".*");
				if (files.Length > 0) {
					Array.Sort(files, StringComparer.Ordinal);
					return files[0];
				}
			}
			return null;
		}
	}
}
