using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MapGeneration.Grid;
using MapGeneration.Tile;
using UnityEngine;
using Xunit;

// The stand-ins keep static state (the random state, the console, the play state).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Helpers
{
    /// <summary>
    /// What Debug and Gizmos write while the action runs.
    /// </summary>
    public static string Capture(Action action)
    {
        var console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }

        return log.ToString();
    }

    /// <summary>
    /// The bottom-left vertex of a placed tile, from its position at the footprint's centre.
    /// </summary>
    public static Vector2Int Base(MapGrid grid, TileObject tile) => new Vector2Int(
        (int)Math.Round(tile.transform.position.x / grid.CellSize.x - tile.Dimension.x / 2f),
        (int)Math.Round(tile.transform.position.z / grid.CellSize.y - tile.Dimension.y / 2f));

    public static List<Vector2Int> OpenVertices(MapGrid grid, TileObject tile)
    {
        var (x, y) = Base(grid, tile);
        return tile.GetAccessibleIndices(x, y);
    }

    /// <summary>
    /// The active vertices that 8-way steps over active vertices reach from the starts.
    /// </summary>
    public static HashSet<Vector2Int> Joined(MapGrid grid, IEnumerable<Vector2Int> starts)
    {
        var reached = new HashSet<Vector2Int>(starts);
        var open = new Queue<Vector2Int>(reached);
        while (open.Count > 0)
        {
            var v = open.Dequeue();
            for (var x = Math.Max(0, v.x - 1); x <= Math.Min(grid.Dimension.x, v.x + 1); x++)
            {
                for (var y = Math.Max(0, v.y - 1); y <= Math.Min(grid.Dimension.y, v.y + 1); y++)
                {
                    if (grid.IsVertexActive(x, y) && reached.Add(new Vector2Int(x, y)))
                    {
                        open.Enqueue(new Vector2Int(x, y));
                    }
                }
            }
        }

        return reached;
    }

    public static TileObject[] Placed(MapGrid grid, TileType type) =>
        grid.GetComponentsInChildren<TileObject>().Where(tile => tile.Type == type).ToArray();

    public static bool OnBorder(MapGrid grid, int i, int j) =>
        i == 0 || j == 0 || i == grid.Dimension.x || j == grid.Dimension.y;
}
