/// <summary>
/// Tile kinds packed into an sbyte; empty (0) is also the lookup default.
/// </summary>
public enum GameTileType:sbyte
{
    empty = 0,
    ground = 1,
    ice = 2,
    fake = 3,
    destructible = 4,
}
