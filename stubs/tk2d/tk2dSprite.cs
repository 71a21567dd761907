// Stand-in for 2D Toolkit (tk2d): sprites (base, plain, sliced, clipped, tiled); the art is missing, so each shows a blank placeholder.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour {
	Color _color = Color.white;
	int _spriteId;
	int _sortingOrder;

	public Color color {
		get { return _color; }
		set { _color = value; }
	}

	public int spriteId {
		get { return _spriteId; }
		set { _spriteId = value; }
	}

	public int SortingOrder {
		get { return _sortingOrder; }
		set { _sortingOrder = value; }
	}

	public tk2dSpriteDefinition CurrentSprite {
		get { return tk2dSpriteCollectionData.Definition(_spriteId); }
	}

	public void SetSprite(int newSpriteId) {
		_spriteId = newSpriteId;
	}

	/// <summary>
	/// Every name is found: one not seen before gets the next id (a blank placeholder).
	/// </summary>
	public bool SetSprite(string spriteName) {
		_spriteId = GetSpriteIdByName(spriteName);
		return true;
	}

	public int GetSpriteIdByName(string name) {
		return tk2dSpriteCollectionData.IdOf(name);
	}

	/// <summary>
	/// Local-space bounds of the blank placeholder: a 1 x 1 unit quad centred on the object.
	/// </summary>
	public Bounds GetBounds() {
		return new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
	}
}

public class tk2dSprite : tk2dBaseSprite {
	public bool disableSharedMaterials;
}

public class tk2dSlicedSprite : tk2dBaseSprite {
}

public class tk2dClippedSprite : tk2dBaseSprite {
	Rect _clipRect = new Rect(0f, 0f, 1f, 1f);

	/// <summary>
	/// The visible part of the sprite, in 0..1 of its size.
	/// </summary>
	public Rect ClipRect {
		get { return _clipRect; }
		set { _clipRect = value; }
	}
}

public class tk2dTiledSprite : tk2dBaseSprite {
	Vector2 _dimensions = new Vector2(100f, 100f);

	/// <summary>
	/// Size in pixels (100 pixels a world unit).
	/// </summary>
	public Vector2 dimensions {
		get { return _dimensions; }
		set { _dimensions = value; }
	}
}
