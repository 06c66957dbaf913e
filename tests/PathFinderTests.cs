/*
 * Checks AStarPathFinder.GetPath on bare vertex grids built with no tile config. Paths are scored
 * by octile cost, 10 per straight step and 14 per diagonal, so the tests check the shortest length
 * without fixing one route.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGeneration.Grid;
using MapGeneration.Logic;
using UnityEngine;
using Xunit;

public class PathFinderTests
{
    private readonly AStarPathFinder m_finder = new AStarPathFinder();

    private static MapGrid Grid(int size) => SceneBuilder.Scene(new Vector2Int(size, size), null).Grid;

    /// <summary>
    /// Octile cost of a path of 8-way steps; a longer step fails the test.
    /// </summary>
    private static int Cost(List<Vector2Int> path) => path.Zip(path.Skip(1), (a, b) =>
    {
        // Each step must move at most one vertex along each axis.
        Assert.Equal(1, Math.Max(Math.Abs(a.x - b.x), Math.Abs(a.y - b.y)));
        return a.x != b.x && a.y != b.y ? 14 : 10;
    }).Sum();

    [Fact]
    public void FreeGridGivesAShortestPath()
    {
        var path = m_finder.GetPath(Grid(6), new Vector2Int(0, 0), new Vector2Int(5, 2));

        Assert.Equal(new Vector2Int(0, 0), path[0]);
        Assert.Equal(new Vector2Int(5, 2), path[^1]);
        // From (0,0) to (5,2) takes two diagonal and three straight steps: 2*14 + 3*10 = 58.
        Assert.Equal(58, Cost(path));
    }

    [Fact]
    public void LockedVerticesAreAvoidedButTheEnd()
    {
        var grid = Grid(6);
        grid.SetVertexActiveAndLock(1, 1, false);

        var path = m_finder.GetPath(grid, new Vector2Int(6, 2), new Vector2Int(0, 1));
        Assert.DoesNotContain(new Vector2Int(1, 1), path);
        // A free path from (6,2) to (0,1) takes one diagonal and five straight steps, 14 + 50 =
        // 64, so going round the locked (1,1) adds nothing.
        Assert.Equal(64, Cost(path));

        // Locking the end vertex itself still lets the path finish there.
        grid.SetVertexActiveAndLock(0, 1, true);
        Assert.Equal(new Vector2Int(0, 1), m_finder.GetPath(grid, new Vector2Int(6, 2), new Vector2Int(0, 1))[^1]);
    }

    [Fact]
    public void WalledOffEndGivesAnEmptyPath()
    {
        var grid = Grid(6);
        for (var x = 2; x <= 4; x++)
        {
            for (var y = 2; y <= 4; y++)
            {
                // Locks the eight vertices around (3,3) and leaves the target itself open.
                if (x != 3 || y != 3)
                {
                    grid.SetVertexActiveAndLock(x, y, false);
                }
            }
        }

        Assert.Empty(m_finder.GetPath(grid, new Vector2Int(0, 0), new Vector2Int(3, 3)));
    }
}
