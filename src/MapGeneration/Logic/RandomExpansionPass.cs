/*
 * Grows the active vertex network outward at random over several sweeps. Each sweep visits every
 * vertex and may activate one that is inactive, unlocked and touching no assigned cell. The chance
 * of activation rises with the number of active neighbours. The per-neighbour chance starts at the
 * configured value and drops by one after each sweep while it is above 3.
 */
using MapGeneration.Grid;
using MapGeneration.Tile;
using UnityEngine;

namespace MapGeneration.Logic
{
    /// <summary>
    /// 工作方式是：随机的从现有的网格取点然后生成路线，
    /// 点越多生成的路线越多，也越曲折。
    /// </summary>
    [CreateAssetMenu(menuName = "MapGeneration/Pass/Random Expansion")]
    public class RandomExpansionPass : BaseMapPass
    {
        [SerializeField] [Min(0)] private int m_iterations = 3;
        [SerializeField] [Min(0)] private int m_initialPossibility = 8;

        public override void Run(MapGrid grid, TileConfig tiles)
        {
            base.Run(grid, tiles);
            
            int p = m_initialPossibility; // the possibility to generate a point
            int w = grid.Dimension.x;
            int h = grid.Dimension.y;

            for (int i = 0; i<m_iterations; i++)
            {
                for (int j = 0; j<w+1; j++)
                {
                    for (int k = 0; k<h+1; k++)
                    {
                        // Vertex (j,k) is a corner of up to four cells: (j,k), (j-1,k), (j,k-1)
                        // and (j-1,k-1). The bounds checks skip cells outside the ranges 0 to w-1
                        // and 0 to h-1, and any assigned cell blocks the vertex.
                        if (!grid.IsVertexActive(j, k) && !grid.IsVertexLocked(j, k))
                        {
                            if (j<w && k<h && grid.IsAssigned(j, k))
                            {
                                continue;
                            }
                            if (j>0 && k<h && grid.IsAssigned(j-1, k))
                            {
                                continue;
                            }
                            if (j<w && k>0 && grid.IsAssigned(j, k-1))
                            {
                                continue;
                            }
                            if (j>0 && k>0 && grid.IsAssigned(j-1, k-1))
                            {
                                continue;
                            }
                            
                            // r adds p for each active vertex among the eight neighbours and is
                            // read as a percent. With p of 8 and three active neighbours, r is 24,
                            // a 24 percent chance; an r of 100 or more always activates.
                            int r = 0;

                            if (j != 0 && grid.IsVertexActive(j-1, k))
                            {
                                r += p;
                            }
                            if (k != 0 && grid.IsVertexActive(j, k-1))
                            {
                                r += p;
                            }
                            if (j != w && grid.IsVertexActive(j+1, k))
                            {
                                r += p;
                            }
                            if (k != h && grid.IsVertexActive(j, k+1))
                            {
                                r += p;
                            }
                            if (j!=0 && k!=0 && grid.IsVertexActive(j-1, k-1))
                            {
                                r += p;
                            }
                            if (j!=0 && k!=h && grid.IsVertexActive(j-1, k+1))
                            {
                                r += p;
                            }
                            if (j!=w && k!=0 && grid.IsVertexActive(j+1, k-1))
                            {
                                r += p;
                            }
                            if (j!=w && k!=h && grid.IsVertexActive(j+1, k+1))
                            {
                                r += p;
                            }

                            // Vertices are updated in place, so those activated earlier in the
                            // same sweep already count as neighbours for later ones. Activation
                            // here does not lock the vertex.
                            if (Random.Range(0, 100) < r)
                            {
                                grid.SetVertexActive(j, k, true);
                            }
                        }   
                    }
                }

                // With the defaults of 8 and 3 iterations, the sweeps use p values of 8, 7 and 6.
                if (p > 3)
                {
                    p--;
                }
            }
        }
    }
}
