// Stand-in for the PS4 save plug-in (PS4SavedGames). That console never runs here (the code calls this only on RuntimePlatform.PS4): the autosave bytes are kept in memory for the process.
using System;
using UnityEngine;

public class PS4SavedGames {
	// The console's storage outlives the saver object, so it is kept once, not per instance.
	static byte[] autosave;

	static PS4SavedGames() {
		EngineHost.Resetting += () => autosave = null;
	}

	public void Init() {
	}

	// Saves and loads finish at once in memory, so there is never anything to pump.
	public void Update() {
	}

	public void Save_Autosave(byte[] data, Action onDone) {
		autosave = data == null ? null : (byte[])data.Clone();
		if (onDone != null) {
			onDone();
		}
	}

	/// <summary>
	/// Gives the saved bytes, or null when there is no autosave.
	/// </summary>
	public void Load_Autosave(Action<byte[]> onLoaded) {
		byte[] data = autosave == null ? null : (byte[])autosave.Clone();
		if (onLoaded != null) {
			onLoaded(data);
		}
	}

	public void Delete_Autosave() {
		autosave = null;
	}
}
