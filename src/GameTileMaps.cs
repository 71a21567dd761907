/*
 * Static helpers over the shared bg1 tile map that classify tiles by the string value in their
 * tile info. GetTileType feeds isGroundAtPosition, which counts ground and ice as solid, and
 * SnapToTile uses that test while stepping outward from a sprite. bg1 must be assigned before
 * RemoveTileAt, IsOutOfBounds or SnapToTile run; only GetTileType checks it, and it reports empty
 * when bg1 is missing.
 */
using UnityEngine;
using System.Collections.Generic;
using Seltemex.Libs;
using tk2dRuntime.TileMap;
using Seltemex.JumpJetRex;

public class GameTileMaps
{
    public static tk2dTileMap bg1;
    public static tk2dTileMap decorators;
    /// <summary>
    /// A tile info with an empty string counts as ground, and strings not listed here map to empty.
    /// </summary>
    private static Dictionary<string, GameTileType> typesByString = new Dictionary<string, GameTileType>{
        { string.Empty, GameTileType.ground},
        { "ice", GameTileType.ice},
        { "fake", GameTileType.fake},
        { "destructible", GameTileType.destructible},
    };

    public static bool isGroundAtPosition(Vector2 pos)
    {
        GameTileType tileType = GetTileType(pos);
        return (tileType == GameTileType.ground) || tileType == GameTileType.ice;
    }

    public static void RemoveTileAt(Vector2 pos)
    {
        int x, y;
        bool success = bg1.GetTileAtPosition(pos, out x, out y);
        if (success)
        {
            // Writes tile id -1 on layer 0, the same value GetTileType reads as no tile.
            bg1.SetTile(x, y, 0, -1);
        }
    }

    public static GameTileType GetTileType(Vector2 pos)
    {
        GameTileType type = GameTileType.empty;
        if (bg1)
        {
            int tileId = bg1.GetTileIdAtPosition(pos, 0);
            if (tileId != -1)
            {
                TileInfo info = bg1.GetTileInfoForTileId(tileId);
                if (info != null)
                {
                    // On a miss, TryGetValue resets type to its default, GameTileType.empty.
                    typesByString.TryGetValue(info.stringVal, out type);
                }
            }
        }
        return type;
    }

    public static bool IsOutOfBounds(Vector2 pos)
    {
        int x, y;
        return !bg1.GetTileAtPosition(pos, out x, out y);
    }

    public static void SnapToTile(Transform sprite, Direction dir, float snapOffset)
    {
        Vector3 currPosition = sprite.position;
        // Probes every 0.2 units for up to 100 steps (20 units); if no ground is found, the sprite
        // stays where it was.
        int loops = 100;
        while (loops-- > 0)
        {
            if (isGroundAtPosition(currPosition))
            {
                int x, y;
                bg1.GetTileAtPosition(currPosition, out x, out y);
                Vector3 tilePos = bg1.GetTilePosition(x, y);
                // Only the axis of travel is snapped: moving Down, y becomes the found tile's y
                // plus snapOffset while x is kept.
                if (dir == Direction.Up || dir == Direction.Down)
                {
                    tilePos.y += snapOffset;
                    sprite.position = new Vector2(sprite.position.x, tilePos.y);
                }
                else
                {
                    tilePos.x += snapOffset;
                    sprite.position = new Vector2(tilePos.x, sprite.position.y);
                }
                break;
            }

            switch (dir)
            {
                case Direction.Up:
                    currPosition.y += 0.2f;
                    break;
                case Direction.Down:
                    currPosition.y -= 0.2f;
                    break;
                case Direction.Left:
                    currPosition.x -= 0.2f;
                    break;
                case Direction.Right:
                    currPosition.x += 0.2f;
                    break;
            }
        }
    }
}
