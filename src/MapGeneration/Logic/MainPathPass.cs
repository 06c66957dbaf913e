/*
 * Builds the main route as an entry tile, a chain of waypoint tiles and a final exit tile, with
 * each tile linked to the route end by an A* path. Each new tile goes at a random spot within a
 * distance band of the current route end. Its path runs from that end to one of its accessible
 * vertices, and a second accessible vertex of the same tile becomes the start of the next leg. A
 * tile whose placement fails or whose path comes back empty is removed and retried.
 */
using System;
using System.Collections.Generic;
using MapGeneration.Grid;
using MapGeneration.Tile;
using UnityEngine;

namespace MapGeneration.Logic
{
    [CreateAssetMenu(menuName = "MapGeneration/Pass/Main Path")]
    public class MainPathPass : BaseMapPass
    {
        [SerializeField] [Min(0)] private int m_waypointNumber = 2;
        /// <summary>
        /// Limit on consecutive failed tries for one waypoint; it resets after each successful leg.
        /// </summary>
        [SerializeField, HideInInspector] [Min(0)] private int m_maxWaypointPlacementAttemptTime = 100;
        [SerializeField] [Min(0)] private float m_minSiteDistance = 5;
        [SerializeField] [Min(0)] private float m_maxSiteDistance = 20;
        [SerializeField] private AStarPathFinder m_pathFinder;

        private static Vector2Int RandomLocation(Vector2Int gridDimension, Vector2Int tileDimension)
        {
            int x = UnityEngine.Random.Range(2, gridDimension.x - tileDimension.x - 1);
            int y = UnityEngine.Random.Range(2, gridDimension.y - tileDimension.y - 1);
            return new Vector2Int(x, y);
        }

        /// <summary>
        /// Rejection sampling: draws grid positions until the straight-line distance to loc lies
        /// between the two bounds, inclusive. With loc (10,10), a minimum of 5 and a maximum of 20,
        /// (13,14) at distance 5 is kept, while (12,12) at about 2.83 is redrawn. Stops after 1000
        /// draws and returns the last one.
        /// </summary>
        private static Vector2Int RandomNear(Vector2Int gridDimension, Vector2Int tileDimension,
                                             Vector2Int loc, float minDistance, float maxDistance)
        {
            var location = loc;
            int failedTime = 0;
            do
            {
                int x = UnityEngine.Random.Range(2, gridDimension.x - tileDimension.x - 1);
                int y = UnityEngine.Random.Range(2, gridDimension.y - tileDimension.y - 1);
                location = new Vector2Int(x, y);
                
                failedTime += 1;
                if (failedTime > 1000)
                {
                    Debug.LogError("too many attempts to find next point. Try increase map dimension or decrease min/max site distance for Main Path");
                    break;
                }
            }
            while ((location - loc).magnitude < minDistance || (location - loc).magnitude > maxDistance);

            return location;
        }

        private void GeneratePath(MapGrid grid, Vector2Int start, Vector2Int end)
        {
            var path = m_pathFinder.GetPath(grid, start, end);
            GeneratePath(grid, path);
        }

        private void GeneratePath(MapGrid grid, List<Vector2Int> path)
        {
            foreach (var (x, y) in path)
            {
                // Only inactive vertices are activated and locked; vertices already on a path keep
                // their state.
                if (!grid.IsVertexActive(x, y))
                {
                    if (grid.IsVertexLocked(x, y))
                    {
                        Debug.LogError("[MapGen/Pass/MainPath] Not good path generation!!!");
                    }

                    grid.SetVertexActiveAndLock(x, y, true);
                }
            }
        }

        public override void Run(MapGrid grid, TileConfig tiles)
        {
            base.Run(grid, tiles);
            
            var entry = tiles.EntryTiles.Sample();
            var entryLocation = RandomLocation(grid.Dimension, entry.Dimension);
            var instance = grid.Place(entryLocation.x, entryLocation.y, entry);
            if (instance == null)
            {
                Debug.LogError("[MapGen/Pass/MainPath] Can not place entry!");
            }
            // The route starts from a random accessible vertex inside the entry's region.
            var location = grid.GetRegionAccessibleVertexIndices(entryLocation.x, entryLocation.y, entry.Dimension.x, entry.Dimension.y).GetRandom();

            int i = 0;
            int attempt = 0;
            
            // Runs the waypoint count plus one legs: with 2 waypoints, i = 0 and 1 place waypoints
            // and i = 2 places the exit.
            while (i < m_waypointNumber + 1)
            {
                attempt += 1;
                if (attempt > m_maxWaypointPlacementAttemptTime)
                {
                    Debug.LogError("[MapGen/Pass/MainPath] Too many attempt to place waypoints");
                    return;
                }

                var wayPoint = (i == m_waypointNumber) ? tiles.ExitTiles.Sample() : tiles.WaypointTiles.Sample();
                var point = RandomNear(grid.Dimension, wayPoint.Dimension, location, m_minSiteDistance, m_maxSiteDistance);
                var (x, y) = point;
                instance = grid.Place(x, y, wayPoint);

                if (instance == null) continue;
                
                if (wayPoint.GetAccessibleIndices(x, y).Count == 0)
                {
                    Debug.LogError($"[MapGen/Pass/MainPath] {wayPoint} does not have accessible vertex!");
                }

                // Two accessible vertices are taken: the first is where this leg's path ends, and
                // the second is where the next leg starts.
                var accessibleIndices = wayPoint.GetAccessibleIndices(x, y).GetRandoms(2);
                var path = m_pathFinder.GetPath(grid, location, accessibleIndices[0]);

                if (path.Count == 0)
                {
                    // Undo before retrying: free the cells, then destroy the instance, using
                    // DestroyImmediate in edit mode.
                    grid.CleanRegion(x, y, wayPoint.Dimension.x, wayPoint.Dimension.y);
                    if (Application.isPlaying)
                    {
                        UnityEngine.Object.Destroy(instance);
                    }
                    else
                    {
                        UnityEngine.Object.DestroyImmediate(instance);
                    }

                    continue;
                }

                GeneratePath(grid, path);
                i++;
                location = accessibleIndices[1];
                attempt = 0;
            }
        }
    }
}
