/*
 * Contract for one generation step run over a grid with tiles.
 */
using MapGeneration.Grid;
using MapGeneration.Tile;

namespace MapGeneration.Logic
{
    public interface IMapPass
    {
        void Run(MapGrid grid, TileConfig tiles);
    }
}
