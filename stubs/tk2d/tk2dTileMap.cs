// Stand-in for 2D Toolkit (tk2d): the tile map (a grid of tile ids per layer, with tile infos) and tk2dRuntime.TileMap.TileInfo.
using UnityEngine;
using tk2dRuntime.TileMap;

namespace tk2dRuntime.TileMap {
	[System.Serializable]
	public class TileInfo {
		public string stringVal = "";
	}
}

[System.Serializable]
public class tk2dTileMapData {
	// World size of one tile.
	public Vector3 tileSize = new Vector3(1f, 1f, 0f);
	// Indexed by tile id.
	public TileInfo[] tileInfo = new TileInfo[0];
}

/// <summary>
/// A scene's tiles are the host's part: it sets width, height and layers and fills the map with
/// SetTile. Tile (x, y) covers the square whose lower-left corner is the map's position plus
/// (x, y) times the tile size; -1 is an empty cell.
/// </summary>
public class tk2dTileMap : MonoBehaviour {
	public int width = 128;
	public int height = 128;
	public int layers = 1;
	public tk2dTileMapData data = new tk2dTileMapData();

	// One array of width * height tile ids a layer, made when first needed.
	int[][] tiles;

	public bool GetTileAtPosition(Vector3 position, out int x, out int y) {
		Vector3 local = position - transform.position;
		x = Mathf.FloorToInt(local.x / data.tileSize.x);
		y = Mathf.FloorToInt(local.y / data.tileSize.y);
		return x >= 0 && x < width && y >= 0 && y < height;
	}

	public int GetTileIdAtPosition(Vector3 position, int layer) {
		int x, y;
		if (!GetTileAtPosition(position, out x, out y) || layer < 0 || layer >= layers) {
			return -1;
		}
		return Layer(layer)[y * width + x];
	}

	/// <summary>
	/// Null for an empty cell or an id without info.
	/// </summary>
	public TileInfo GetTileInfoForTileId(int tileId) {
		if (tileId < 0 || tileId >= data.tileInfo.Length) {
			return null;
		}
		return data.tileInfo[tileId];
	}

	/// <summary>
	/// World position of the tile's lower-left corner.
	/// </summary>
	public Vector3 GetTilePosition(int x, int y) {
		Vector3 origin = transform.position;
		return new Vector3(origin.x + x * data.tileSize.x, origin.y + y * data.tileSize.y, origin.z);
	}

	/// <summary>
	/// A cell outside the map is ignored; tile -1 clears the cell.
	/// </summary>
	public void SetTile(int x, int y, int layer, int tile) {
		if (x < 0 || x >= width || y < 0 || y >= height || layer < 0 || layer >= layers) {
			return;
		}
		Layer(layer)[y * width + x] = tile;
	}

	// Starts an empty grid when there is none yet or its size has changed.
	int[] Layer(int layer) {
		if (tiles == null || tiles.Length != layers || tiles[0].Length != width * height) {
			tiles = new int[layers][];
			for (int i = 0; i < layers; i++) {
				tiles[i] = new int[width * height];
				for (int j = 0; j < tiles[i].Length; j++) {
					tiles[i][j] = -1;
				}
			}
		}
		return tiles[layer];
	}
}
