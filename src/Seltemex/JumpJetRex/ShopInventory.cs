using System.Collections.Generic;
using Seltemex.JumpJetRex.Player;

namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// The skin parts a save slot owns, one list per part; the closet cycles through them.
	/// </summary>
	public class ShopInventory
	{
		public List<SkinHeadType> heads = new List<SkinHeadType>();
		public List<BodyPalletteData> bodies = new List<BodyPalletteData>();
		public List<ColorPalletteData> boots = new List<ColorPalletteData>();
		public List<ColorPalletteData> jets = new List<ColorPalletteData>();

		/// <summary>
		/// Adds each part of the skin that is not owned yet.
		/// </summary>
		public void AddSkin(PlayerSkin skin)
		{
			if (!heads.Contains(skin.head)) heads.Add(skin.head);
			if (skin.body != null && !bodies.Contains(skin.body)) bodies.Add(skin.body);
			if (skin.boots != null && !boots.Contains(skin.boots)) boots.Add(skin.boots);
			AddJets(skin.jets);
		}

		public void AddJets(ColorPalletteData pallette)
		{
			if (pallette != null && !jets.Contains(pallette)) jets.Add(pallette);
		}
	}
}
