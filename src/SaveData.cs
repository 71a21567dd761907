using System.Collections.Generic;
using System.Runtime.Serialization;
using Seltemex.JumpJetRex;

/// <summary>
/// The whole save file: settings, the save slots (null = empty), which slot is played, the
/// progress and counters over all slots, and the Steam and device ids it was written with.
/// </summary>
public class SaveData : IDeserializationCallback
{
	/// <summary>
	/// One slot for each save door in the save room.
	/// </summary>
	public const int NumSaveSlots = 3;

	public AppSettings AppSettings;
	public GameSaveData[] GameSaves;
	public AppStats Stats;
	public GlobalGameProgress GlobalProgress;
	public List<string> CompletedAchievements;
	public int currentSaveIndex;
	public ulong steamId;
	public string deviceId;
	public string appVersion;

	public SaveData()
	{
		VerifyData();
	}

	/// <summary>
	/// Gives every member a file did not hold an empty value.
	/// </summary>
	public void VerifyData()
	{
		if (AppSettings == null) AppSettings = new AppSettings();
		if (GameSaves == null) GameSaves = new GameSaveData[NumSaveSlots];
		if (Stats == null) Stats = new AppStats();
		if (GlobalProgress == null) GlobalProgress = new GlobalGameProgress();
		if (CompletedAchievements == null) CompletedAchievements = new List<string>();
	}

	public void OnDeserialization(object sender)
	{
		VerifyData();
	}

	/// <summary>
	/// Starts a new game in slot index (replacing what it held) and makes it the current slot.
	/// </summary>
	public void NewGame(GameModes mode, int index, GameDifficulty difficulty)
	{
		DeleteOldSaves();
		var save = new GameSaveData();
		save.gameMode = mode;
		save.difficulty = difficulty;
		GameSaves[index] = save;
		currentSaveIndex = index;
		Stats.numGamesStarted++;
	}

	/// <summary>
	/// Empties every slot; settings and the progress over all slots stay.
	/// </summary>
	public void ClearSaves()
	{
		GameSaves = new GameSaveData[NumSaveSlots];
		currentSaveIndex = 0;
	}

	/// <summary>
	/// Keeps exactly one slot per save door: a file from a build with fewer slots gets empty ones,
	/// slots past the last door are dropped. Slots in use are kept as they are.
	/// </summary>
	public void DeleteOldSaves()
	{
		if (GameSaves != null && GameSaves.Length == NumSaveSlots) return;
		var slots = new GameSaveData[NumSaveSlots];
		if (GameSaves != null) {
			System.Array.Copy(GameSaves, slots, System.Math.Min(GameSaves.Length, NumSaveSlots));
		}
		GameSaves = slots;
		if (currentSaveIndex >= NumSaveSlots) currentSaveIndex = 0;
	}
}
