/*
 * Runs the race lobby: sets up players and their warp platforms as the PvP lobby does, and offers
 * the four cups through one selector whose choice updates the game manager's selectedCup and the
 * cup icon. Map and round state are cleared so a new cup starts afresh. The start door fades out
 * once and loads the race loader scene.
 */
using UnityEngine;
using System.Collections.Generic;
using Seltemex.JumpJetRex;

public class PvPRaceLobbyManager : MonoBehaviour
{

	public List<PvPWarpPlatform> warpPlatforms;
	public PvPModeSelector cupSelector;
	public WarpDoorScript startDoor;
	public tk2dSprite raceIcon;

	static Dictionary<string, int> selectedIndexByMode = null;

	List<PlayerSource> players;
	List<PvPLevelData> currentMaps;
	bool isLoading = false;

	/// <summary>
	/// Sprite names per cup; every cup offered below must be a key here, or UpdateRaceIcon throws.
	/// </summary>
	Dictionary<string, string> iconsByCup = new Dictionary<string, string>()
	{
		{
			PvPRaceTypes.EGG_CUP,
			"EggCup"
		},
		{
			PvPRaceTypes.HERBIVORE_CUP,
			"HerbivoreCup"
		},
		{
			PvPRaceTypes.CARNIVORE_CUP,
			"CarnivoreCup"
		},
		{
			PvPRaceTypes.ROCKET_CUP,
			"RocketCup"
		}
	};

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
			players[i].Instance.api.WarpToPosition(warpPlatforms[i].WarpPos, 1 + 0.1f * i);
			var skin = players[i].Instance.LoadSkin();
			warpPlatforms[i].SetScore(PvPGameManager.GetMatchScore(players[i]).value, skin.MainColor);
		}

		List<string> cups = new List<string>()
		{
			PvPRaceTypes.EGG_CUP,
			PvPRaceTypes.HERBIVORE_CUP,
			PvPRaceTypes.CARNIVORE_CUP,
			PvPRaceTypes.ROCKET_CUP
		};

		
		cupSelector.SetModes(cups);

		// Set by hand because the selector's first changed event fired before OnCupChanged was
		// attached.
		PvPGameManager.selectedCup = cupSelector.Value;
		PvPGameManager.selectedMap = null;
		// Starts the cup's round count afresh.
		PvPGameManager.currentRound = 0;

		UpdateRaceIcon();
		
		cupSelector.changed += OnCupChanged;
		startDoor.warpTriggered = OnStartDoorTriggered;
	}

	void OnCupChanged(string value)
	{
		PvPGameManager.selectedCup = cupSelector.Value;
		UpdateRaceIcon();
	}

	void UpdateRaceIcon()
	{
		
		raceIcon.SetSprite(iconsByCup[cupSelector.Value]);

	}

	void OnStartDoorTriggered()
	{
		// Repeat door triggers are ignored once loading has begun.
		if (isLoading)
			return;

		isLoading = true;

		AppManager.ScreenFader.FadeToBlack(1, ()=>{
            	Application.LoadLevel(LevelNames.PvPRaceLoader);
		});
	}
}
