/*
 * Runs the map passes of a built scene against its grid, using a config made from tile set "A".
 * Each test seeds Random first. Some tests then run the first passes of MapPasses in list order
 * and check the grid. Others run no passes, prepare the grid by hand, take one pass by type, set
 * its private fields with Inspector.Set, and run that pass alone. Log assertions check the
 * messages a pass writes when it cannot finish.
 */
using System.Linq;
using MapGeneration;
using MapGeneration.Grid;
using MapGeneration.Logic;
using MapGeneration.Tile;
using UnityEngine;
using Xunit;

public class PassTests
{
    private static readonly TileConfig Tiles = SceneBuilder.Config(SceneBuilder.TileSet("A"));

    /// <summary>
    /// The example's scene with the first passes of its list run, in order.
    /// </summary>
    private static MapManager Run(int size, int seed, int passes)
    {
        // The seed is set before the scene is built, so the fixed counts and positions below
        // repeat on every run.
        UnityEngine.Random.InitState(seed);
        var manager = SceneBuilder.Scene(new Vector2Int(size, size), Tiles);
        // With passes at 0 the scene is left bare, 1 runs only the border pass, 2 adds the main
        // path and 3 adds interest sites.
        foreach (var pass in manager.MapPasses.Take(passes))
        {
            pass.Run(manager.Grid, Tiles);
        }

        return manager;
    }

    /// <summary>
    /// Single throws unless the list holds exactly one pass of that type.
    /// </summary>
    private static T Pass<T>(MapManager manager) => manager.MapPasses.OfType<T>().Single();

    [Fact]
    public void SealBorderLocksTheOuterRingInactive()
    {
        var grid = Run(5, 1, 1).Grid;

        // A 5x5 cell grid has vertices 0..5, so 36 vertices, and its outer ring holds 36 - 16 =
        // 20.
        Assert.Equal(20, SceneBuilder.CountVertices(grid, grid.IsVertexLocked));
        Assert.Equal(20, SceneBuilder.CountVertices(grid, (i, j) => Helpers.OnBorder(grid, i, j) && grid.IsVertexLocked(i, j)));
        Assert.Equal(0, SceneBuilder.CountVertices(grid, grid.IsVertexActive));
    }

    [Fact]
    public void MainPathJoinsEntryWaypointsAndExitByActiveLockedVertices()
    {
        var grid = Run(40, 7, 2).Grid;

        var entry = Helpers.Placed(grid, TileType.ENTRY).Single();
        var waypoints = Helpers.Placed(grid, TileType.WAYPOINT);
        var exit = Helpers.Placed(grid, TileType.EXIT).Single();
        Assert.Equal(2, waypoints.Length);

        // Joined collects the vertices reached from the entry's open vertices.
        var joined = Helpers.Joined(grid, Helpers.OpenVertices(grid, entry));
        // Each waypoint and the exit needs an open vertex among those reached.
        Assert.All(waypoints.Append(exit), tile => Assert.Contains(Helpers.OpenVertices(grid, tile), joined.Contains));
        // After the main path, every active vertex is also locked.
        Assert.Equal(0, SceneBuilder.CountVertices(grid, (i, j) => grid.IsVertexActive(i, j) && !grid.IsVertexLocked(i, j)));
    }

    [Fact]
    public void MainPathLogsWhenItsAttemptsRunOut()
    {
        // On an 8x8 grid with seed 1 the waypoint attempts run out. Only the log is checked.
        var log = Helpers.Capture(() => Run(8, 1, 2));

        Assert.Contains("Too many attempt to place waypoints", log);
    }

    [Fact]
    public void InterestSitesAreJoinedToThePath()
    {
        var grid = Run(40, 7, 3).Grid;

        var sites = Helpers.Placed(grid, TileType.INTEREST);
        Assert.Equal(2, sites.Length);
        var joined = Helpers.Joined(grid, Helpers.OpenVertices(grid, Helpers.Placed(grid, TileType.ENTRY).Single()));
        Assert.All(sites, site => Assert.Contains(Helpers.OpenVertices(grid, site), joined.Contains));
    }

    [Fact]
    public void InterestSiteFindsAnActiveVertexOnTheTopRow()
    {
        // No pass has run, so the vertex at (10,20) on the top row is the only active one the pass
        // can join.
        var manager = Run(20, 2, 0);
        var grid = manager.Grid;
        grid.SetVertexActive(10, 20, true);
        var pass = Pass<InterestSitePass>(manager);
        // Limits the pass to a single site.
        Inspector.Set(pass, "m_interestSiteNumber", 1);

        pass.Run(grid, Tiles);

        var site = Helpers.Placed(grid, TileType.INTEREST).Single();
        Assert.Contains(new Vector2Int(10, 20), Helpers.Joined(grid, Helpers.OpenVertices(grid, site)));
        // The site's centre is taken as its base plus (1,1). It must lie at least 10 from the
        // joined vertex, so a centre at (10,10) would sit exactly at the limit.
        var centre = Helpers.Base(grid, site) + new Vector2Int(1, 1);
        Assert.True((centre - new Vector2Int(10, 20)).magnitude >= 10);
    }

    [Fact]
    public void InterestSiteLogsWithoutAnActiveVertexOrRoom()
    {
        var manager = Run(12, 1, 0);
        var pass = Pass<InterestSitePass>(manager);

        // Zero passes leave no active vertex, so the pass logs and stops.
        Assert.Contains("There is no active vertex on the map!", Helpers.Capture(() => pass.Run(manager.Grid, Tiles)));

        manager.Grid.SetVertexActive(6, 6, true);
        // With one active vertex in the middle of a 12x12 grid the attempts still run out, and no
        // interest tile is left placed.
        Assert.Contains("Too many attempt to place interest site!", Helpers.Capture(() => pass.Run(manager.Grid, Tiles)));
        Assert.Empty(Helpers.Placed(manager.Grid, TileType.INTEREST));
    }

    [Fact]
    public void RandomExpansionOpensBesideActiveVerticesButNeverBesideAnAssignedCell()
    {
        var manager = Run(6, 1, 0);
        var grid = manager.Grid;
        grid.SetVertexActive(2, 2, true);
        grid.GetCell(2, 3).Assign(Tiles.EntryTiles.Sample());
        var pass = Pass<RandomExpansionPass>(manager);
        // One pass over the grid at full chance makes each vertex's outcome depend only on scan
        // order.
        Inspector.Set(pass, "m_iterations", 1);
        Inspector.Set(pass, "m_initialPossibility", 100);

        pass.Run(grid, Tiles);

        // At 100% a free vertex opens once a neighbour is active when the scan reaches it.
        Assert.False(grid.IsVertexActive(0, 0));
        // (1,1) touches the active (2,2), and the far corner (6,6) opens through the chain of
        // vertices opened earlier in the same scan.
        Assert.True(grid.IsVertexActive(1, 1));
        Assert.True(grid.IsVertexActive(6, 6));
        // These are corners of cell (2,3), which holds an entry tile.
        Assert.False(grid.IsVertexActive(3, 3) || grid.IsVertexActive(2, 4) || grid.IsVertexActive(3, 4));
    }

    [Fact]
    public void FillGivesEachFreeCellABasicTileOfItsCornersAndLogsAMissingKey()
    {
        var manager = Run(3, 1, 0);
        var grid = manager.Grid;
        // Cell (1,1) gets all four corners open, and the config below lacks the tile for that key.
        grid.SetCellAccessibility(1, 1, new CellAccessibility(true, true, true, true));
        var withoutOpenKey = SceneBuilder.Config(SceneBuilder.TileSet("A").Where(tile => tile.name != "A_BASIC[1111]"));

        var log = Helpers.Capture(() => Pass<FillPass>(manager).Run(grid, withoutOpenKey));

        Assert.Contains("No basic tile with [1111]", log);
        Assert.False(grid.IsAssigned(1, 1));
        // A 3x3 grid has 9 cells. All but (1,1) get a tile whose corner key equals the cell's
        // accessibility, which gives 8.
        Assert.Equal(8, SceneBuilder.CountCells(grid, (i, j) =>
            grid.IsAssigned(i, j) && grid.GetCell(i, j).Tile.Accessibility.ToCellAccessibility().Equals(grid.GetCellAccessibility(i, j))));
    }
}
