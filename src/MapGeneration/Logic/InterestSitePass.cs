/*
 * Places a configured number of interest tiles and joins each one to the existing path network.
 * For each site it draws a random location and finds the nearest active vertex to the site's
 * central vertex, rejecting spots that are too close. It then places the tile and asks the A*
 * finder for a path from one of the tile's accessible vertices to that nearest vertex. A failed
 * placement or an empty path removes the tile and retries, and a found path is activated and
 * locked. Running out of attempts for one site ends the whole pass, so later sites are not placed.
 */
using System;
using System.Collections.Generic;
using MapGeneration.Grid;
using MapGeneration.Tile;
using UnityEngine;

namespace MapGeneration.Logic
{
    /// <summary>
    /// InterestSitePass 在与现有路径保持最小距离的位置放置兴趣点，
    /// 并生成一条从兴趣点通往最近活跃顶点的路径。
    /// </summary>
    [CreateAssetMenu(menuName = "MapGeneration/Pass/Interest Site")]
    public class InterestSitePass : BaseMapPass
    {
        [SerializeField] [Min(0)] private int m_interestSiteNumber = 2;
        [SerializeField] [Min(0)] private float m_minPlaceDistance = 10;
        /// <summary>
        /// Limit on tries for each single site; the counter restarts for every site.
        /// </summary>
        [SerializeField, HideInInspector] [Min(0)] private int m_maxAttemptTimes = 20;
        [SerializeField] private AStarPathFinder m_pathFinder;

        private static Vector2Int RandomLocation(Vector2Int gridDimension, Vector2Int tileDimension)
        {
            // Random.Range with ints excludes its upper bound, so x runs from 2 to width minus
            // tile width minus 2. For example, width 30 and tile width 4 give 2 to 23, so the
            // tile's last column is at most 26.
            int x = UnityEngine.Random.Range(2, gridDimension.x - tileDimension.x - 1);
            int y = UnityEngine.Random.Range(2, gridDimension.y - tileDimension.y - 1);
            return new Vector2Int(x, y);
        }

        private static int ManhattanDistance(Vector2Int a, Vector2Int b)
        {
            return Math.Abs(a.x - b.x) + Math.Abs(a.y - b.y);
        }

        private static Vector2Int NearestActiveVertex(MapGrid grid, Vector2Int v)
        {
            var nearestVertex = new Vector2Int(-1, -1);
            int distance = int.MaxValue;

            // Vertices run from 0 to the dimension inclusive, one more than the cells on each
            // axis. On a tie, the first vertex met in scan order wins: for v (5,5), active (2,5)
            // and (5,8) are both 3 away, and (2,5) is kept. Returns (-1,-1) when no vertex is
            // active.
            for (int i = 0; i <= grid.Dimension.x; i++)
            {
                for (int j = 0; j <= grid.Dimension.y; j++)
                {
                    if (!grid.IsVertexActive(i, j))
                    {
                        continue;
                    }
                    var currentVertex = new Vector2Int(i, j);
                    int d = ManhattanDistance(currentVertex, v);
                    if (d < distance)
                    {
                        distance = d;
                        nearestVertex = currentVertex;
                    }
                }
            }

            return nearestVertex;
        }

        private void GeneratePath(MapGrid grid, List<Vector2Int> path)
        {
            foreach (var (x, y) in path)
            {
                // Only inactive vertices are changed, and already active ones keep their lock
                // state. An inactive locked vertex is still activated after the error is logged.
                if (!grid.IsVertexActive(x, y))
                {
                    if (grid.IsVertexLocked(x, y))
                    {
                        Debug.LogError("[MapGen/Pass/InterestSite] Not good path generation!!!");
                    }

                    grid.SetVertexActiveAndLock(x, y, true);
                }
            }
        }

        public override void Run(MapGrid grid, TileConfig tiles)
        {
            base.Run(grid, tiles);

            for (int i = 0; i < m_interestSiteNumber; i++)
            {
                int attempt = 0;
                var site = tiles.InterestTiles.Sample();
                // Integer halving: a 5 by 3 site gives an offset of (2,1).
                var siteOffset = new Vector2Int(site.Dimension.x / 2, site.Dimension.y / 2);

                GameObject instance;
                Vector2Int start;
                Vector2Int location;
                List<Vector2Int> path;
                while (true)
                {
                    attempt += 1;
                    if (attempt > m_maxAttemptTimes)
                    {
                        Debug.LogError("[MapGen/Pass/InterestSite] Too many attempt to place interest site!");
                        return;
                    }

                    // 随机一个位置，检查靠近此位置的点是否达到最小距离，然后尝试放置 Interest
                    location = RandomLocation(grid.Dimension, site.Dimension);
                    var v = location + siteOffset;
                    Vector2Int nearest = NearestActiveVertex(grid, v);
                    if (nearest.x == -1 && nearest.y == -1)
                    {
                        Debug.LogError("[MapGen/Pass/InterestSite] There is no active vertex on the map!");
                        return;
                    }
                    // The nearest vertex is chosen by Manhattan distance but checked here by
                    // straight-line length. An offset of (6,8) has length 10, which passes a
                    // minimum of 10.
                    if ((v - nearest).magnitude < m_minPlaceDistance)
                    {
                        continue;
                    }

                    instance = grid.Place(location.x, location.y, site);
                    if (instance == null)
                    {
                        continue;
                    }

                    start = site.GetAccessibleIndices(location.x, location.y).GetRandom();
                    path = m_pathFinder.GetPath(grid, start, nearest);

                    if (path.Count != 0)
                    {
                        break;
                    }

                    // Undoes the placement before retrying: it frees the region's cells and then
                    // destroys the instance, using DestroyImmediate outside play mode, where
                    // Destroy is not allowed.
                    grid.CleanRegion(location.x, location.y, site.Dimension.x, site.Dimension.y);
                    if (Application.isPlaying)
                    {
                        UnityEngine.Object.Destroy(instance);
                    }
                    else
                    {
                        UnityEngine.Object.DestroyImmediate(instance);
                    }
                }

                GeneratePath(grid, path);
            }
        }
    }
}
