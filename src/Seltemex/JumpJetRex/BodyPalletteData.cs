using System;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// A body's two palettes: top (body) and bottom (belly). Equal when both names match.
	/// </summary>
	[Serializable]
	public class BodyPalletteData
	{
		public ColorPalletteData top;
		public ColorPalletteData bottom;

		public BodyPalletteData()
		{
		}

		/// <summary>
		/// Takes the named palettes from the scene's PaletteManager; without one, palettes holding only the names.
		/// </summary>
		public BodyPalletteData(string topName, string bottomName)
		{
			var palettes = UnityEngine.Object.FindObjectOfType<PaletteManager>();
			top = FindPallette(palettes, topName);
			bottom = FindPallette(palettes, bottomName);
		}

		static ColorPalletteData FindPallette(PaletteManager palettes, string name)
		{
			ColorPalletteData found = null;
			if (palettes != null && palettes.palletteList != null) {
				found = palettes.GetPallette(name);
			}
			return found ?? new ColorPalletteData { name = name };
		}

		public BodyPalletteData Clone()
		{
			return new BodyPalletteData {
				top = top != null ? top.Clone() : null,
				bottom = bottom != null ? bottom.Clone() : null
			};
		}

		public override bool Equals(object obj)
		{
			var other = obj as BodyPalletteData;
			return other != null && Equals(other.top, top) && Equals(other.bottom, bottom);
		}

		public override int GetHashCode()
		{
			return (top != null ? top.GetHashCode() : 0) * 31 + (bottom != null ? bottom.GetHashCode() : 0);
		}
	}
}
