/*
 * Lists the tile kinds: basic, entry, exit, waypoint and interest.
 */
namespace MapGeneration.Tile
{
    public enum TileType
    {
        BASIC,
        ENTRY,
        EXIT,
        WAYPOINT,
        INTEREST
    }
}
