using System;

namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// A named set of four colours and where the shop may use it (body, belly, boots, jets).
	/// Palettes are the same palette when their names match, so a loaded skin finds its
	/// palette again in the purchased lists.
	/// </summary>
	[Serializable]
	public class ColorPalletteData
	{
		public string name;
		public PaletteColor mid1 = new PaletteColor();
		public PaletteColor mid2 = new PaletteColor();
		public PaletteColor dark = new PaletteColor();
		public PaletteColor light = new PaletteColor();
		public bool sellInStore;
		public float bodyShopChance;
		public bool useAsBody;
		public float bellyShopChance;
		public bool useAsBelly;
		public float bootsShopChance;
		public bool useAsBoots;
		public float jetsShopChance;
		public bool useAsJets;
		public bool highContrast;
		public int baseCost;

		public ColorPalletteData Clone()
		{
			var copy = (ColorPalletteData)MemberwiseClone();
			copy.mid1 = mid1 != null ? mid1.Clone() : null;
			copy.mid2 = mid2 != null ? mid2.Clone() : null;
			copy.dark = dark != null ? dark.Clone() : null;
			copy.light = light != null ? light.Clone() : null;
			return copy;
		}

		public override bool Equals(object obj)
		{
			var other = obj as ColorPalletteData;
			return other != null && other.name == name;
		}

		public override int GetHashCode()
		{
			return name != null ? name.GetHashCode() : 0;
		}
	}
}
