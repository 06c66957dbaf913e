/*
 * Fills every still unassigned grid cell with a basic tile. It reads the cell's accessibility,
 * looks it up in the tile config's basic tile table and assigns a frequency-weighted random tile
 * from that collection.
 */
using System.Collections.Generic;
using MapGeneration.Grid;
using MapGeneration.Tile;
using UnityEngine;

namespace MapGeneration.Logic
{
    [CreateAssetMenu(menuName = "MapGeneration/Pass/Fill")]
    public class FillPass : BaseMapPass
    {
        public override void Run(MapGrid grid, TileConfig tiles)
        {
            base.Run(grid, tiles);
            
            for (var x = 0; x < grid.Dimension.x; x++) 
            {
                for (var y = 0; y < grid.Dimension.y; y++)
                {
                    if (grid.IsAssigned(x, y))
                    {
                        continue;
                    }

                    var accessibility = grid.GetCellAccessibility(x, y);
                    try
                    {
                        // A missing accessibility key throws KeyNotFoundException, caught below;
                        // that cell stays unassigned and the loop moves on to the next cell.
                        grid.Assign(x, y, tiles.BasicTiles[accessibility].Sample());
                    }
                    catch (KeyNotFoundException)
                    {
                        Debug.LogError($"No basic tile with {accessibility}");
                    }
                }
            }
        }
    }
}
