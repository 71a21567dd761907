/*
 * Runs the PvP lobby: brings in players, adding bots when there are fewer than two, warps each to
 * its platform showing its match score, and drives a mode selector and a map selector. Choosing a
 * mode refills the map selector from PvPGameModes; choosing a map writes its scene to the game
 * manager's static selectedMap. The start door fades out and loads SelectedMap. The map index
 * chosen for each mode is kept statically across lobby visits.
 */
using UnityEngine;
using System.Collections.Generic;
using Seltemex.JumpJetRex;

public class PvPLobbyManager : MonoBehaviour
{

	public List<PvPWarpPlatform> warpPlatforms;
	public PvPModeSelector gameSelector;
	public PvPModeSelector mapSelector;
	public WarpDoorScript startDoor;

	/// <summary>
	/// Remembered map index per mode; static, so returning to the lobby restores the last choice.
	/// Filled once with 0 for each offered mode.
	/// </summary>
	static Dictionary<string, int> selectedIndexByMode = null;

	List<PlayerSource> players;
	List<PvPLevelData> currentMaps;
	bool isLoading = false;

	void Start()
	{
		AppManager.VerifyCurrentSave();
		AppManager.Players.InstantiateAll();

		if (AppManager.Players.NumPlayers < 2)
		{
			AppManager.Players.InstantiateBots(4); 
		}

		AppManager.Camera.CoopMode(true);
		AppManager.ScreenFader.FadeFromBlack(0.5f);

		PvPGameModes.VerifyMapsInBuild();
		
		players = AppManager.Players.sources;

		for (int i = 0; i < players.Count; i++)
		{
			// Departed players leave empty slots.
			if (!players[i])
				continue;
			// Platforms are matched to players by index and warps are staggered: player 0 at 1 s,
			// player 2 at 1.2 s.
			players[i].Instance.api.WarpToPosition(warpPlatforms[i].WarpPos, 1 + 0.1f * i);
			var skin = players[i].Instance.LoadSkin();
			warpPlatforms[i].SetScore(PvPGameManager.GetMatchScore(players[i]).value, skin.MainColor);
		}

		List<string> modes = new List<string>()
		{
			PvPGameModes.GET_THE_COOKIE,
			PvPGameModes.DEATHMATCH,
			PvPGameModes.TERRITORIES
		};

		if (selectedIndexByMode == null)
		{
			selectedIndexByMode = new Dictionary<string, int>();
			foreach (var mode in modes)
			{
				selectedIndexByMode.Add(mode, 0);
			}
		}
		
		gameSelector.SetModes(modes);

		if (PvPGameManager.selectedMode != null)
		{
			gameSelector.SelectIndex(PvPGameManager.selectedMode);
		}

		// SetModes fired changed before the handlers below were attached, so mode and maps are
		// synced here by hand.
		PvPGameManager.selectedMode = gameSelector.Value;
		PvPGameManager.selectedCup = null;
		UpdateMaps(PvPGameManager.selectedMode);
	
		gameSelector.changed += OnModeChanged;
		mapSelector.changed += OnMapChanged;
		startDoor.warpTriggered = OnStartDoorTriggered;
	}

	void OnMapChanged(string value)
	{
		// A placeholder map stores null, which makes SelectedMap draw a random map at load.
		PvPGameManager.selectedMap = currentMaps[mapSelector.Index].sceneName;
	}

	void OnStartDoorTriggered()
	{
		if (isLoading)
			return;

		isLoading = true;

		selectedIndexByMode[PvPGameManager.selectedMode] = mapSelector.Index;

		AppManager.ScreenFader.FadeToBlack(1, ()=>{
			Application.LoadLevel(PvPGameManager.SelectedMap);
		});
	}

	void OnModeChanged(string mode)
	{
		// Saves the outgoing mode's map choice before switching.
		selectedIndexByMode[PvPGameManager.selectedMode] = mapSelector.Index;
		PvPGameManager.selectedMode = mode;
		UpdateMaps(mode);
	}

	void UpdateMaps(string mode)
	{
		currentMaps = PvPGameModes.GetMaps(mode);
		if (currentMaps != null)
		{
			var names = new List<string>();
			foreach (var map in currentMaps)
			{
				names.Add(map.displayName);
			}
			// SetModes resets the selector to index 0 and fires changed; the stored index for this
			// mode is then restored.
			mapSelector.SetModes(names);
			mapSelector.Index = selectedIndexByMode[mode];
			PvPGameManager.selectedMap = currentMaps[mapSelector.Index].sceneName;
		}
	}

	// Update is called once per frame
	void Update()
	{
		
	}
}
