/*
 * Describes a player skin (body, boot and jet palettes, head type and player id) and is serialized
 * with FullSerializer. Clone makes a new PlayerSkin with the same field values. MainColor reads a
 * colour from the body palette's top section.
 */
using UnityEngine;
using FullSerializer;


namespace Seltemex.JumpJetRex.Player
{
	//data studd
	[System.Serializable]
	[fsObject]
	public class PlayerSkin
	{
		public int playerId;
		public BodyPalletteData body;
		public ColorPalletteData boots;
		public ColorPalletteData jets;
		public SkinHeadType head = SkinHeadType.Rex;
		public PlayerSkin()
        {
        }
        public Color MainColor
        {
            get { return this.body.top.mid1.c32; }
        }
        public PlayerSkin Clone()
        {
            return new PlayerSkin()
			{
				playerId = this.playerId,
				head = this.head,
				body = this.body,
				boots = this.boots,
				jets = this.jets,
			};
        }
    }
}
