/*
 * String constants for scene names, each value spelled exactly like its constant's name. Other
 * scripts use them instead of typing the string: MainMenuManager loads PlayerSelect for versus and
 * race, and NGUI_GameOver loads MainMenu after an ending. Being const, the values are compiled
 * into every caller, so a changed value takes effect only once those callers are rebuilt.
 */
namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// Scene names as Application.loadedLevelName gives them.
	/// </summary>
	public static class LevelNames
	{
		public const string MainMenu = "MainMenu";
		public const string RexsRoom = "RexsRoom";
		public const string PlayerSelect = "PlayerSelect";
		public const string GalaxyMap = "GalaxyMap";
		public const string Story2 = "Story2";
		public const string Tutorial = "Tutorial";
		public const string FlowRider = "FlowRider";
		/// <summary>
		/// Each value must match LevelData.SceneName for its scene file, e.g. scene "Boss1.unity"
		/// gives "Boss1"; a renamed scene file needs its constant changed to match.
		/// </summary>
		public const string Boss1 = "Boss1";
		public const string Boss2 = "Boss2";

		/// <summary>
		/// PvP scenes that are not arenas; the arena constants follow, grouped by mode.
		/// </summary>
		public const string PvPLobby = "PvPLobby";
		public const string PvPRaceLobby = "PvPRaceLobby";
		public const string PvPRaceLoader = "PvPRaceLoader";

		/// <summary>
		/// Coin-grab arenas; the part after the underscore tells the arenas of one mode apart.
		/// </summary>
		public const string PvPCoinGrab_Cashteroid = "PvPCoinGrab_Cashteroid";
		public const string PvPCoinGrab_Complex = "PvPCoinGrab_Complex";
		public const string PvPCoinGrab_Heist = "PvPCoinGrab_Heist";
		public const string PvPCoinGrab_TheCore = "PvPCoinGrab_TheCore";
		public const string PvPCoinGrab_TreeFitty = "PvPCoinGrab_TreeFitty";
		public const string PvPCoinGrab_Template0 = "PvPCoinGrab_Template0";
		public const string PvPCoinGrab_Template1 = "PvPCoinGrab_Template1";

		/// <summary>
		/// Death-match arenas, named the same way as the coin-grab ones.
		/// </summary>
		public const string PvPDeathMatch_Blasteroid = "PvPDeathMatch_Blasteroid";
		public const string PvPDeathMatch_Brawlway = "PvPDeathMatch_Brawlway";
		public const string PvPDeathMatch_FireRuins = "PvPDeathMatch_FireRuins";
		public const string PvPDeathMatch_Icikills = "PvPDeathMatch_Icikills";
		public const string PvPDeathMatch_Structure = "PvPDeathMatch_Structure";
		public const string PvPDeathMatch_Template0 = "PvPDeathMatch_Template0";
		public const string PvPDeathMatch_TreeFunk = "PvPDeathMatch_TreeFunk";

		/// <summary>
		/// Territories arenas, then the two king-of-the-hill arenas.
		/// </summary>
		public const string PvPTerritories_CrashCastle = "PvPTerritories_CrashCastle";
		public const string PvPTerritories_PowerCube = "PvPTerritories_PowerCube";
		public const string PvPTerritories_SnowGlobe = "PvPTerritories_SnowGlobe";
		public const string PvPTerritories_Stumped = "PvPTerritories_Stumped";
		public const string PvPTerritories_Template0 = "PvPTerritories_Template0";
		public const string PvPKingOfTheHill_IcePit = "PvPKingOfTheHill_IcePit";
		public const string PvPKingOfTheHill_JungleClimb = "PvPKingOfTheHill_JungleClimb";
	}
}
