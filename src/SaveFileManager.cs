/*
 * Keeps one static in-memory SaveData and chooses its storage by platform. On PSP2 nothing is
 * written, on PS4 the data is serialized to bytes in an autosave slot, and elsewhere it is saved
 * to a file at savePath. Init must run first, because it creates the empty data, records the path
 * and creates the PS4 handler. On PS4, Load completes inside an asynchronous callback. Every load
 * path ends in LoadComplete, which replaces a missing result with fresh data.
 */
using Seltemex.Core;
using Seltemex.Libs;
using UnityEngine;
using Seltemex;

public class SaveFileManager {


	static SaveData saveData;
	public static SaveData SaveData {
		get { return SaveFileManager.saveData; }
		set { SaveFileManager.saveData = value; }
	}

	static string savePath;
	/// <summary>
	/// Stays null on every platform except PS4, and the null checks in Update and Clear rely on
	/// this.
	/// </summary>
	static PS4SavedGames ps4Saves;
	public static void Init(string savePath) {
		SaveData = new SaveData();
		SaveFileManager.savePath = savePath;
		if(Application.platform == RuntimePlatform.PSP2) {
		}
		else if(Application.platform == RuntimePlatform.PS4) {
			Debug.Log("Initializing PS4 Saves...");
			ps4Saves = new PS4SavedGames();
			ps4Saves.Init();
		}

	}
	public static void Save() {

		try {
			if(Application.platform == RuntimePlatform.PSP2) {
			}
			else if(Application.platform == RuntimePlatform.PS4) {
				Debug.Log("Saving to PS4...");
				ps4Saves.Save_Autosave(Serializer.Serialize<SaveData>(saveData, true), null);
			}
			else {
				UniversalFile.Instance.Save<SaveData>(SaveData, savePath, false);
			}
		} catch(System.Exception e) {
			// Save failures are logged and never rethrown, so callers cannot tell that a save
			// failed.
			Debug.LogError("[SaveFileManager] Save Failed: " + e.StackTrace);
		}
	}

	public static void Update() {
		if(ps4Saves != null) {
			// The PS4 handler is only advanced when this method is called.
			ps4Saves.Update();
		}
	}

	public static void Load(System.Action<SaveData> callback = null, float fakeDelay = 0) {
		if(Application.platform == RuntimePlatform.PSP2) {
			// Nothing is stored on PSP2 (see Save): the data in memory stays.
			LoadComplete(callback, SaveData);
		}
		else if(Application.platform == RuntimePlatform.PS4) {
			Debug.Log("Loading PS4...");
			// The callback may run after Load has returned, so any code that needs the loaded data
			// must use the callback.
			ps4Saves.Load_Autosave((bytes) => {
				if(bytes != null ) {
					SaveData = Serializer.Deserialize<SaveData>(bytes, true);
					Debug.Log("Loading PS4 Complete; Data =  "+ SaveData);
				}
				else {
					Debug.Log("Loading PS4 Failed. No Save Found :(");
				}
				LoadComplete(callback, SaveData);
			});
		}
		else {
			// A missing file leaves SaveData null here until LoadComplete replaces it.
			SaveData = UniversalFile.Instance.Load<SaveData>(savePath, false);
			LoadComplete(callback, SaveData);
		}
	}


	/// <summary>
	/// After this method runs, SaveData is never null: a failed load logs an error and starts over
	/// with empty data.
	/// </summary>
	static void LoadComplete(System.Action<SaveData> callback, SaveData data = null) {
		saveData = data;
		if(SaveData == null)
		{
			Debug.LogError("[SaveFileManager] Load Failed. No save file found.");
			saveData = new SaveData();
		}
		if(callback != null)
			callback(SaveData);
	}



	internal static void Clear()
	{
		if(ps4Saves != null) {
			ps4Saves.Delete_Autosave();
		}

		// The PS4 autosave is deleted before the data is cleared and saved again.
		saveData.ClearSaves();
		Save();
		
	}
}
