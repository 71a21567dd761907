/*
 * Lists the PvP modes by their display strings and the maps each offers, pairing a selector label
 * with a scene name. Lobbies read the lists through GetMaps, the game manager draws one through
 * GetRandomMap when no map is chosen, and VerifyMapsInBuild logs listed scenes the build cannot
 * load.
 */
using UnityEngine;
using System.Collections.Generic;
using Seltemex.JumpJetRex;

public class PvPGameModes
{
	public const string DEATHMATCH = "Death Match";
	public const string GET_THE_COOKIE = "Get The Cookie";
	public const string TERRITORIES = "Territories";
	public const string PAINT_THE_BLOCKS = "Paint The Blocks";
	public const string KING_OF_THE_HILL = "King Of The Hill";
	public const string SPACE_BALL = "Space Ball";
	public const string RACE = "Race";

	/// <summary>
	/// An entry with a null scene is a placeholder and must stay last for GetRandomMap to skip it;
	/// Territories has none, so all its maps can be drawn. Modes without a key here, such as Race,
	/// get null from GetMaps.
	/// </summary>
	public static Dictionary<string, List<PvPLevelData>> mapsByMode = new Dictionary<string, List<PvPLevelData>>()
	{
		{
			GET_THE_COOKIE, new List<PvPLevelData>()
			{
				new PvPLevelData("Cashteroid", LevelNames.PvPCoinGrab_Cashteroid),
				new PvPLevelData("Complex", LevelNames.PvPCoinGrab_Complex),
				new PvPLevelData("Heist", LevelNames.PvPCoinGrab_Heist),
				new PvPLevelData("The Core", LevelNames.PvPCoinGrab_TheCore),
				new PvPLevelData("Tree Fitty", LevelNames.PvPCoinGrab_TreeFitty),
				new PvPLevelData("Zapster", LevelNames.PvPCoinGrab_Template0),
				new PvPLevelData("Freezer Burn", LevelNames.PvPCoinGrab_Template1),
				new PvPLevelData("???", null)
			}
		},
		{
			DEATHMATCH, new List<PvPLevelData>()
			{
				new PvPLevelData("Blasteroid", LevelNames.PvPDeathMatch_Blasteroid),
				new PvPLevelData("Brawlway", LevelNames.PvPDeathMatch_Brawlway),
				new PvPLevelData("FireRuins", LevelNames.PvPDeathMatch_FireRuins),
				new PvPLevelData("Icikills", LevelNames.PvPDeathMatch_Icikills),
				new PvPLevelData("Structure", LevelNames.PvPDeathMatch_Structure),
				new PvPLevelData("Close Quarters", LevelNames.PvPDeathMatch_Template0),
				new PvPLevelData("TreeFunk", LevelNames.PvPDeathMatch_TreeFunk),
				new PvPLevelData("???", null)
			}
		},
		
		{
			TERRITORIES, new List<PvPLevelData>()
			{
				new PvPLevelData("Crash Castle", LevelNames.PvPTerritories_CrashCastle),
				new PvPLevelData("Power Cube", LevelNames.PvPTerritories_PowerCube),
				new PvPLevelData("Snow Globe", LevelNames.PvPTerritories_SnowGlobe),
				new PvPLevelData("Stumped", LevelNames.PvPTerritories_Stumped),
				new PvPLevelData("Front Line", LevelNames.PvPTerritories_Template0),
				new PvPLevelData("Pit Falls", LevelNames.PvPKingOfTheHill_IcePit),
				new PvPLevelData("Jungle King", LevelNames.PvPKingOfTheHill_JungleClimb),
			}
		},

	};

	public static void VerifyMapsInBuild()
	{
		foreach (var kvp in mapsByMode)
		{
			foreach (var map in kvp.Value)
			{
				// Placeholders are skipped; a missing scene is only logged, not removed from the
				// list.
				if (map.sceneName != null && !Application.CanStreamedLevelBeLoaded(map.sceneName))
				{
					UnityEngine.Debug.LogError("[PvP Game Modes] Level Not Found: " + map.sceneName);
				}
			}
		}
	}

	public static List<PvPLevelData> GetMaps(string mode)
	{
		// Returns null for a mode with no entry.
		if (mapsByMode.ContainsKey(mode))
		{
			return mapsByMode[mode];
		}

		return null;
	}

	public static PvPLevelData GetRandomMap(string mode)
	{
		var maps = GetMaps(mode);
		// The int max is exclusive, so a trailing placeholder ("???") is never chosen at random.
		return maps[Random.Range(0, maps[maps.Count - 1].sceneName == null ? maps.Count - 1 : maps.Count)];
	}


}

/// <summary>
/// A selectable map: the label shown in the selector and the scene to load, null for a placeholder.
/// </summary>
public class PvPLevelData
{
	public string displayName;
	public string sceneName;

	public PvPLevelData(string displayName, string sceneName)
	{
		this.displayName = displayName;
		this.sceneName = sceneName;
	}
}
