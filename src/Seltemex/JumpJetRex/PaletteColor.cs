using System;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// One colour of a palette.
	/// </summary>
	[Serializable]
	public class PaletteColor
	{
		public Color32 c32;

		public PaletteColor Clone()
		{
			return new PaletteColor { c32 = c32 };
		}
	}
}
