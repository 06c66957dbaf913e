/*
 * Deactivates and locks every vertex on the outer edge of the grid: the rows at y 0 and y height,
 * and the columns at x 0 and x width. Corner vertices are set twice with the same result.
 */
using MapGeneration.Grid;
using MapGeneration.Tile;
using UnityEngine;

namespace MapGeneration.Logic
{
    [CreateAssetMenu(menuName = "MapGeneration/Pass/SealBorder")]
    public class SealBorderPass : BaseMapPass
    {
        public override void Run(MapGrid grid, TileConfig tiles)
        {
            base.Run(grid, tiles);
            for (int x = 0; x <= grid.Dimension.x; x++)
            {
                grid.SetVertexActiveAndLock(x, 0, false);
                grid.SetVertexActiveAndLock(x, grid.Dimension.y, false);
            }

            for (int y = 0; y <= grid.Dimension.y; y++)
            {
                grid.SetVertexActiveAndLock(0, y, false);
                grid.SetVertexActiveAndLock(grid.Dimension.x, y, false);
            }
        }
    }
}
