/*
 * Drives MapManager on a 40x40 scene seeded with 7 through generation, cleanup and tile config
 * swaps. It also checks gizmo drawing and the player scripts. Assertions read text captured by
 * Helpers.Capture, such as the START line each pass logs, nav mesh messages and Gizmos calls.
 */
using System.Linq;
using MapGeneration;
using MapGeneration.Tile;
using Unity.AI.Navigation;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class SceneTests
{
    private static MapManager Scene()
    {
        UnityEngine.Random.InitState(7);
        return SceneBuilder.Scene(new Vector2Int(40, 40), SceneBuilder.Config(SceneBuilder.TileSet("A")));
    }

    [Fact]
    public void GenerateMapRunsThePassesInOrderAndBakesTheTerrainLayer()
    {
        var manager = Scene();
        // A null entry in the pass list must be skipped: the five START lines still appear in
        // order and no ERROR is logged.
        manager.MapPasses.Insert(1, null);
        var grid = manager.Grid;

        var log = Helpers.Capture(manager.GenerateMap);

        var lines = log.Split('\n').Select(line => line.Trim()).Where(line => line.Length > 0).ToArray();
        Assert.Equal(new[] { "START SealBorderPass", "START MainPathPass", "START InterestSitePass",
                             "START RandomExpansionPass", "START FillPass" }, lines.Where(line => line.StartsWith("START")));
        // Baking the nav mesh comes after every pass, so its message is the last line.
        Assert.StartsWith("NavMesh baked", lines[^1]);
        Assert.DoesNotContain("ERROR", log);

        var surface = manager.GetComponent<NavMeshSurface>();
        Assert.Equal(NavMeshCollectGeometry.PhysicsColliders, surface.useGeometry);
        Assert.Equal(LayerMask.GetMask("Terrain"), surface.layerMask);

        // Fill leaves every one of the 1600 cells assigned.
        Assert.Equal(40 * 40, SceneBuilder.CountCells(grid, grid.IsAssigned));
        // 40x40 cells have 41x41 vertices, and the ring holds 4*41 - 4 = 160, each of them locked
        // and inactive.
        Assert.Equal(160, SceneBuilder.CountVertices(grid, (i, j) => Helpers.OnBorder(grid, i, j) && grid.IsVertexLocked(i, j) && !grid.IsVertexActive(i, j)));
        Assert.Single(Helpers.Placed(grid, TileType.ENTRY));
        Assert.Single(Helpers.Placed(grid, TileType.EXIT));
    }

    [Fact]
    public void CleanMapLeavesNothingActiveLockedAssignedOrParented()
    {
        var manager = Scene();
        manager.GenerateMap();
        var grid = manager.Grid;

        manager.CleanMap();

        Assert.Equal(0, grid.transform.childCount);
        Assert.Equal(0, SceneBuilder.CountCells(grid, grid.IsAssigned));
        Assert.Equal(0, SceneBuilder.CountVertices(grid, (i, j) => grid.IsVertexLocked(i, j) || grid.IsVertexActive(i, j)));
    }

    [Fact]
    public void ReplaceTileConfigSwapsEachTileInPlaceAndLogsWhereTheSetHasNone()
    {
        var manager = Scene();
        manager.GenerateMap();
        var grid = manager.Grid;
        // Type and position pairs are sorted by their text, so before and after compare regardless
        // of child order.
        var before = grid.GetComponentsInChildren<TileObject>().Select(tile => (tile.Type, tile.transform.position)).OrderBy(tile => tile.ToString()).ToArray();
        // Set B has no interest tiles, so interest tiles cannot be replaced.
        var setB = SceneBuilder.Config(SceneBuilder.TileSet("B").Where(tile => tile.Type != TileType.INTEREST));

        var log = Helpers.Capture(() => manager.ReplaceTileConfig(setB));

        var after = grid.GetComponentsInChildren<TileObject>();
        Assert.Equal(before, after.Select(tile => (tile.Type, tile.transform.position)).OrderBy(tile => tile.ToString()).ToArray());
        // Interest tiles keep their A_ prefab while every other tile is swapped for its B_ match.
        Assert.All(after, tile => Assert.StartsWith(tile.Type == TileType.INTEREST ? "A_" : "B_", tile.name));
        // Generation placed two interest sites, and each one logs once.
        Assert.Equal(2, log.Split('\n').Count(line => line.Contains("Can't replace tile: A_INTEREST")));
        // The new config is kept even though some tiles could not be replaced.
        Assert.Same(setB, manager.TileConfig);
    }

    [Fact]
    public void GizmosDrawTheGridLinesAndAColourAVertex()
    {
        // A 2x1 cell grid has 3x2 = 6 vertices, giving 6 spheres, and 3 vertical plus 2 horizontal
        // grid lines, giving 5.
        var grid = SceneBuilder.Scene(new Vector2Int(2, 1), null).Grid;
        grid.SetVertexActiveAndLock(0, 0, true);
        grid.SetVertexActiveAndLock(1, 0, false);
        grid.SetVertexActive(2, 0, true);

        var lines = Helpers.Capture(() => grid.SendMessage("OnDrawGizmos")).Split('\n');

        Assert.Equal(5, lines.Count(line => line.StartsWith("Gizmos.DrawLine")));
        var spheres = lines.Where(line => line.StartsWith("Gizmos.DrawSphere")).ToArray();
        Assert.Equal(6, spheres.Length);
        Assert.EndsWith(Color.green.ToString(), spheres[0].Trim());
        Assert.EndsWith(Color.red.ToString(), spheres[1].Trim());
        Assert.EndsWith(Color.gray.ToString(), spheres[2].Trim());
        Assert.EndsWith(Color.yellow.ToString(), spheres[4].Trim());
    }

    [Fact]
    public void EntryLogicSpawnsThePlayerAtTheMarker()
    {
        // Play mode is switched on only for the spawn and then reset, so other tests still see
        // edit mode.
        Application.isPlaying = true;
        var player = SceneBuilder.Spawn(new Vector3(10f, 0f, 20f));
        Application.isPlaying = false;

        Assert.Equal("Player(Clone)", player.name);
        Assert.Equal(new Vector3(10f, 0f, 20f), player.transform.position);
    }

    [Fact]
    public void TestPlayerMovesByTheAxesTimesDeltaTimeTimesTwenty()
    {
        Application.isPlaying = true;
        Time.deltaTime = 0.5f;
        Input.SetAxis("Horizontal", 1f);
        Input.SetAxis("Vertical", -0.5f);
        var player = SceneBuilder.Spawn(new Vector3(10f, 0f, 20f));

        player.SendMessage("Update");
        player.SendMessage("Update");
        Application.isPlaying = false;

        // Two updates at deltaTime 0.5 and scale 20 move x by 2*1*0.5*20 = 20, giving 30, and z by
        // 2*(-0.5)*0.5*20 = -10, giving 10.
        Assert.Equal(new Vector3(30f, 0f, 10f), player.transform.position);
    }
}
