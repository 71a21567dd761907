using System;
using Seltemex.JumpJetRex.Player;

namespace Seltemex.JumpJetRex {
/// <summary>
/// The skins players start with (AppManager.DefaultSkins): one per player, and a second one for
/// player 1.
/// </summary>
[Serializable]
public class DefaultSkinSet {
	public SkinPreset player1;
	public SkinPreset player1b;
	public SkinPreset player2;
	public SkinPreset player3;
	public SkinPreset player4;

	/// <summary>
	/// Made from the palettes the app's PaletteManager holds, so build it once they are set.
	/// </summary>
	public DefaultSkinSet() {
		player1 = new SkinPreset(0, PalletteType.Green2, PalletteType.Yellow2, PalletteType.BootsGrey, PalletteType.JetsWhite);
		player1b = new SkinPreset(0, PalletteType.Yellow2, PalletteType.Green2, PalletteType.BootsWhite, PalletteType.JetsWhite);
		player2 = new SkinPreset(1, PalletteType.Yellow2, PalletteType.Yellow2, PalletteType.BootsGrey, PalletteType.JetsWhite);
		player3 = new SkinPreset(2, PalletteType.Green2, PalletteType.Green2, PalletteType.BootsWhite, PalletteType.JetsWhite);
		player4 = new SkinPreset(3, PalletteType.Yellow2, PalletteType.Green2, PalletteType.BootsGrey, PalletteType.JetsWhite);
	}
}

/// <summary>
/// One default skin. A palette name the app's PaletteManager does not hold gives a palette with
/// only that name.
/// </summary>
[Serializable]
public class SkinPreset {
	public PlayerSkin SkinData;

	public SkinPreset() {
		SkinData = new PlayerSkin();
	}

	public SkinPreset(int playerId, string body, string belly, string boots, string jets) {
		SkinData = new PlayerSkin {
			playerId = playerId,
			head = SkinHeadType.Rex,
			body = new BodyPalletteData(body, belly),
			boots = FindPallette(boots),
			jets = FindPallette(jets)
		};
	}

	static ColorPalletteData FindPallette(string name) {
		ColorPalletteData found = null;
		if (AppManager.Palettes != null && AppManager.Palettes.palletteList != null) {
			found = AppManager.Palettes.GetPallette(name);
		}
		return found ?? new ColorPalletteData { name = name };
	}
}
}
