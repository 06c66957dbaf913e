using System;
using System.Collections.Generic;
using System.Linq;
using MapGeneration.Grid;
using UnityEngine;

namespace MapGeneration.Logic
{
	[Serializable]
	public class DiagonalHeuristic : IAStarHeuristic
	{
		/// <summary>
		/// Octile distance: with costs 10 and 14, an offset of (5,2) gives 14*2 + 10*3 = 58.
		/// </summary>
		public int Estimate(AStarPathFinder finder, Vector2Int a, Vector2Int b)
		{
			var xOffset = Math.Abs(a.x - b.x);
			var yOffset = Math.Abs(a.y - b.y);

			if (xOffset > yOffset)
			{
				return finder.DiagonalCost * yOffset + finder.StraightCost * (xOffset - yOffset);
			}
			return finder.DiagonalCost * xOffset + finder.StraightCost * (yOffset - xOffset);
		}
	}
	
	[Serializable]
    public class AStarPathFinder
	{
		[SerializeField] private int m_straightCost = 10;
		[SerializeField] private int m_diagonalCost = 14;
		private IAStarHeuristic m_heuristic = new DiagonalHeuristic();

		public int StraightCost => m_straightCost;
				
		public int DiagonalCost => m_diagonalCost;
		
		
		/// <summary>
		/// Adds the default when the key is missing, so later reads always find an entry.
		/// </summary>
		private static int GetOrSetDefault(Dictionary<Vector2Int, int> dict, Vector2Int key, int defaultValue)
		{
			if (dict.TryGetValue(key, out var res))
			{
				return res;
			}

			dict.Add(key, defaultValue);
			return defaultValue;
		}

		private static int GetOrSetDefault(Dictionary<Vector2Int, int> dict, Vector2Int key)
		{
			// or set default value to 0
			return GetOrSetDefault(dict, key, 0);
		}
		
		/// <summary>
		/// Works on grid corners, not cells, so valid coordinates run from 0 to Dimension
		/// inclusive.
		/// </summary>
		private static List<Vector2Int> GetVertexNeighbors(MapGrid grid, Vector2Int v)
		{
			// 8 neighbors: right, left, up, down, lt, lb, rt, rb
			var neighbors = new List<Vector2Int>();
            
			for (var ix = -1; ix <= 1; ix++) 
			{
				for (var iy = -1; iy <= 1; iy++) 
				{
					if (ix == 0 && iy == 0)
					{
						continue;
					}

					var x = v.x + ix;
					var y = v.y + iy;
                    
					// checked within bounds
					var width = grid.Dimension.x;
					var height = grid.Dimension.y;
					// Inclusive upper bounds, since an n-cell row has n+1 corners.
					if (x <= width && x >= 0 && y <= height && y >= 0)
					{
						neighbors.Add(new Vector2Int(x, y));
					}
				}
			}
            
			return neighbors;
		}
		
		/// <summary>
		/// Expects neighbouring points; for points further apart it still returns one step's cost.
		/// </summary>
		private int NeighborCost(Vector2Int a, Vector2Int b)
		{
			// move horizontally or vertically
			if (a.x == b.x || a.y == b.y)
			{
				return m_straightCost;
			}

			// move diagonally
			return m_diagonalCost;
		}
		
		/// <summary>
		/// A* over grid corners; it returns an empty list when the end cannot be reached.
		/// </summary>
		public List<Vector2Int> GetPath(MapGrid grid, Vector2Int start, Vector2Int end)
        {
            var openList = new List<Vector2Int>();
            var closedList = new HashSet<Vector2Int>();
            var costToStart = new Dictionary<Vector2Int, int>();
            var costToEnd = new Dictionary<Vector2Int, int>();
            var parent = new Dictionary<Vector2Int, Vector2Int>();
            var found = false;
            
            // before start node
			openList.Add(start);
			costToStart[start] = 0;
			costToEnd[start] = m_heuristic.Estimate(this, start, end);
            
			while (openList.Count > 0)
			{
				var current = openList[0];
				
				//findLowestF
				foreach (var node in openList)
				{
					if (node == current)
					{
						continue;
					}
					
					// Switches to a node when its f score is lower, or equal with a strictly lower
					// heuristic, so h breaks ties.
					if (costToStart[current] + costToEnd[current] > costToStart[node] + costToEnd[node] ||
					    costToStart[current] + costToEnd[current] == costToStart[node] + costToEnd[node] &&
					    costToEnd[current] > costToEnd[node])
					{
						current = node;
					}
				}

				// remove the current node since we check it
				openList.Remove(current);
				
				// the current node is confirmed by closed list
				closedList.Add(current);
				
				// destination
				if (current == end)
				{
					found = true;
					break;
				}

				var neighbors = GetVertexNeighbors(grid, current);
				
				foreach (var neighbor in neighbors)
				{
					// non-origin and neighbor is diagonal
					if (current != start && neighbor.x != current.x && neighbor.y != current.y)
					{
						// horizontal and vertical nodes are both locked
						if (grid.IsVertexLocked(current.x, neighbor.y) && grid.IsVertexLocked(neighbor.x, current.y))
						{
							continue;
						}
					}
					
					// ignore locked nodes non as the destination
					if (grid.IsVertexLocked(neighbor.x, neighbor.y) && neighbor != end)
					{
						continue;
					}

					// if the neighbor has not confirmed (inside closed list), we will check it
					if (!closedList.Contains(neighbor))
					{
						var neighborCostToStart = costToStart[current] + NeighborCost(current, neighbor);
						// 1. not inside open list or 2. can have a smaller path towards it
						if (!openList.Contains(neighbor) || neighborCostToStart < costToStart[neighbor])
						{
							costToStart[neighbor] = neighborCostToStart;
							costToEnd[neighbor] = m_heuristic.Estimate(this, neighbor, end);
							// shortest path is current path to this neighbor
							parent[neighbor] = current;
							if (!openList.Contains(neighbor))
							{
								openList.Add(neighbor);
							}
						}
					}
				}
			}
			
            var path = new List<Vector2Int>();
            if (found)
            {
	            // reconstruct path
	            path.Add(end);
	            // Walks parent links back from the end; start has no parent, which stops the loop.
	            while (parent.TryGetValue(end, out var previous))
	            {
		            path.Add(previous);
		            end = previous;
	            }

	            path.Reverse();
            }

            return path;
        }
	}
}
