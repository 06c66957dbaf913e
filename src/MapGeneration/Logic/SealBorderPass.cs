using MapGeneration.Grid;
using MapGeneration.Tile;
using UnityEngine;

namespace MapGeneration.Logic
{
    [CreateAssetMenu(menuName = "MapGeneration/Pass/SealBorder")]
    public class SealBorderPass : BaseMapPass
    {
        /// <summary>
        /// Deactivates and locks every vertex on the outer ring, including the corners, which are
        /// set twice. Locking stops later steps that check the lock flag from reopening the ring.
        /// </summary>
        public override void Run(MapGrid grids, TileConfig tiles)
        {
            base.Run(grids, tiles);
            for (int x = 0; x <= grids.Dimension.x; x++)
            {
                grids.SetVertexActiveAndLock(x, 0, false);
                grids.SetVertexActiveAndLock(x, grids.Dimension.y, false);
            }

            for (int y = 0; y <= grids.Dimension.y; y++)
            {
                grids.SetVertexActiveAndLock(0, y, false);
                grids.SetVertexActiveAndLock(grids.Dimension.x, y, false);
            }
        }
    }
}
