/*
 * Checks how TileConfig groups tiles and looks them up, frequency-weighted sampling, and the edge
 * arrays and accessible indices of TileObject. Configs are built from SceneBuilder tile sets or
 * from entries added to the private list, followed by Build.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGeneration.Grid;
using MapGeneration.Tile;
using UnityEngine;
using Xunit;

public class TileTests
{
    private static TileAccessibility Closed() => new TileAccessibility(false, false, false, false);

    [Fact]
    public void BuildGroupsByTypeAndCornerKeyAndGetTileFindsTheMatch()
    {
        var config = SceneBuilder.Config(SceneBuilder.TileSet("A"));

        // Four corner flags give 2^4 = 16 basic keys. Each key's tiles must carry that same corner
        // key.
        Assert.Equal(16, config.BasicTiles.Count);
        Assert.All(config.BasicTiles, pair => Assert.Equal(pair.Key, pair.Value.Sample().Accessibility.ToCellAccessibility()));
        Assert.Equal("A_ENTRY", config.EntryTiles.Sample().name);
        Assert.Equal("A_INTEREST", config.InterestTiles.Sample().name);

        var entry = config.EntryTiles.Sample();
        // Looking up WAYPOINT with the entry tile's accessibility returns A_WAYPOINT, so lookup
        // goes by both type and accessibility.
        Assert.Equal("A_WAYPOINT", config.GetTile(TileType.WAYPOINT, entry.Accessibility).name);
        Assert.Equal("A_BASIC[0110]", config.GetTile(TileType.BASIC, new TileAccessibility(false, true, true, false)).name);
        // No entry tile has an interest tile's accessibility, so the lookup throws.
        Assert.ThrowsAny<Exception>(() => config.GetTile(TileType.ENTRY, config.InterestTiles.Sample().Accessibility));

        var withoutOpenKey = SceneBuilder.Config(SceneBuilder.TileSet("A").Where(tile => tile.name != "A_BASIC[1111]"));
        // A basic lookup reads the corner-key dictionary, so a missing key throws
        // KeyNotFoundException.
        Assert.Throws<KeyNotFoundException>(() => withoutOpenKey.GetTile(TileType.BASIC, new TileAccessibility(true, true, true, true)));
    }

    [Fact]
    public void SampleNeverPicksAZeroFrequencyTileWhileGetTileTakesTheFirstMatch()
    {
        var never = SceneBuilder.Tile("never", TileType.EXIT, new Vector2Int(1, 1), Closed());
        var always = SceneBuilder.Tile("always", TileType.EXIT, new Vector2Int(1, 1), Closed());
        var config = ScriptableObject.CreateInstance<TileConfig>();
        // Entries are appended to the serialized list, and Build must run afterwards to group
        // them.
        Inspector.Add(config, "m_tiles", ("m_tileObject", never), ("m_frequency", 0));
        Inspector.Add(config, "m_tiles", ("m_tileObject", always), ("m_frequency", 1));
        config.Build();

        UnityEngine.Random.InitState(3);
        // A tile with frequency 0 never comes up in 50 draws.
        Assert.All(Enumerable.Range(0, 50), _ => Assert.Same(always, config.ExitTiles.Sample()));

        // Corners alone, with no edge arrays, match a 1x1 tile; equal accessibilities hash alike.
        Assert.Same(never, config.GetTile(TileType.EXIT, Closed()));
        Assert.Contains(Closed(), new HashSet<TileAccessibility> { never.Accessibility, always.Accessibility });
    }

    [Fact]
    public void DimensionChangeInTheInspectorResizesTheEdgeArrays()
    {
        var tile = SceneBuilder.Tile("T", TileType.BASIC, new Vector2Int(3, 2), Closed());

        // A 3 wide by 2 tall tile has width - 1 = 2 top and bottom points and height - 1 = 1 left
        // and right points.
        Assert.Equal(2, tile.Accessibility.Top.Length);
        Assert.Equal(2, tile.Accessibility.Bottom.Length);
        Assert.Single(tile.Accessibility.Left);
        Assert.Single(tile.Accessibility.Right);
    }

    [Fact]
    public void AccessibleIndicesAreTheOpenCornersAndEdgePointsAndCopyFromTakesThemOver()
    {
        var tile = SceneBuilder.Tile("T", TileType.WAYPOINT, new Vector2Int(2, 1), new TileAccessibility(true, false, false, true));
        tile.Accessibility.Top[0] = true;

        // With base (4,7) and size 2x1, the two open corners give (6,7) and (4,8), and Top[0]
        // gives (5,8). The arrays are compared in order.
        var expected = new[] { new Vector2Int(6, 7), new Vector2Int(4, 8), new Vector2Int(5, 8) };
        Assert.Equal(expected, tile.GetAccessibleIndices(4, 7).ToArray());

        var copy = new GameObject("copy").AddComponent<TileObject>();
        // CopyFrom carries over the type and the accessibility, including the edited edge point.
        copy.CopyFrom(tile);
        Assert.Equal(TileType.WAYPOINT, copy.Type);
        Assert.Equal(expected, copy.GetAccessibleIndices(4, 7).ToArray());
    }
}
