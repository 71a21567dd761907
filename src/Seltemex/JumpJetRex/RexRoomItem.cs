/*
 * Shows or hides a collectible room item each frame according to whether the current save has
 * collected its type, and lets callers fade all its child sprites through Alpha.
 */
using UnityEngine;

namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// An item whose visibility follows whether the player has collected it.
	/// </summary>
	public class RexRoomItem : GameBehavior 
	{
		public CollectibleType collectibleType;
		tk2dSprite sprite;

		private float alpha = 0;

		public bool checkSelf = true;	// whether this script should set its own active/inactive state

		void Start()
		{
			sprite = GetComponentInChildren<tk2dSprite>();
		}
		
		void Update() 
		{
			// Skipping in debug mode or when checkSelf is false leaves the item in whatever state
			// other code last set.
			if(!checkSelf || AppManager.enableDebugMode) return;

			var active = AppManager.CurrentSave.IsItemCollected(collectibleType);
			EnableColliders(active);
			SetChildrenActive(active);
		}

		//-----------
		//Getters/setters
		//-----------
		public float Alpha
		{
			get { return alpha; }
			set
			{
				// Clamps to 0..1 (1.4 becomes 1, -0.2 becomes 0), then writes it to every child
				// sprite and clipped sprite while keeping each one's RGB.
				alpha = Mathf.Max(0, Mathf.Min(1, value));
				
				tk2dSprite[] sprites = GetComponentsInChildren<tk2dSprite>();
				int i = sprites.Length;
				while(i-- > 0)
				{
					tk2dSprite s = sprites[i];
					s.color = new Color(s.color.r, s.color.g, s.color.b, alpha);
				}

				tk2dClippedSprite[] clippedSprites = GetComponentsInChildren<tk2dClippedSprite>();
				i = clippedSprites.Length;
				while(i-- > 0)
				{
					tk2dClippedSprite s = clippedSprites[i];
					s.color = new Color(s.color.r, s.color.g, s.color.b, alpha);
				}
				
			}
		}

	}
}
