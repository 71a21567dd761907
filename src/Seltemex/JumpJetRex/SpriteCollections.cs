/*
 * Exposes two tk2d sprite collections through static properties that read them from the most
 * recently constructed instance.
 */
using System;
using UnityEngine;

namespace Seltemex.JumpJetRex {
[System.Serializable]
public class SpriteCollections : GameBehavior {
	public static SpriteCollections instance;
	public tk2dSpriteCollectionData rexSprites;
	public tk2dSpriteCollectionData blockSprites;

	/// <summary>
	/// Each construction overwrites the static instance, so the static properties throw
	/// NullReferenceException until one exists.
	/// </summary>
	public SpriteCollections() : base() {
		instance = this;
	}

	public static tk2dSpriteCollectionData RexSprites {
		get { return instance.rexSprites; }
	}
	public static tk2dSpriteCollectionData BlockSprites {
		get { return instance.blockSprites; }
	}
}


}
