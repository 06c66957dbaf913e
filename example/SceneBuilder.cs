using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MapGeneration;
using MapGeneration.Grid;
using MapGeneration.Logic;
using MapGeneration.Tile;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the assets and the scene as a user would in the Unity editor.
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// Placeholder tiles, no art: one basic 1x1 tile for each of the 16 corner keys, a 2x2 entry,
    /// exit and waypoint and a 3x3 interest tile, these four open on every inner edge vertex.
    /// </summary>
    public static List<TileObject> TileSet(string set)
    {
        var tiles = new List<TileObject>();
        for (var key = 0; key < 16; key++)
        {
            var corners = new CellAccessibility((key & 8) != 0, (key & 4) != 0, (key & 2) != 0, (key & 1) != 0);
            var (topLeft, topRight, bottomLeft, bottomRight) = corners;
            tiles.Add(Tile($"{set}_BASIC{corners}", TileType.BASIC, new Vector2Int(1, 1),
                           new TileAccessibility(topLeft, topRight, bottomLeft, bottomRight)));
        }

        tiles.Add(OpenEdgeTile($"{set}_ENTRY", TileType.ENTRY, 2));
        tiles.Add(OpenEdgeTile($"{set}_EXIT", TileType.EXIT, 2));
        tiles.Add(OpenEdgeTile($"{set}_WAYPOINT", TileType.WAYPOINT, 2));
        tiles.Add(OpenEdgeTile($"{set}_INTEREST", TileType.INTEREST, 3));
        return tiles;
    }

    public static TileObject Tile(string name, TileType type, Vector2Int dimension, TileAccessibility accessibility)
    {
        var tile = new GameObject(name).AddComponent<TileObject>();
        Inspector.Set(tile, "m_type", type);
        Inspector.Set(tile, "m_accessibility", accessibility);
        Inspector.Set(tile, "m_dimension", dimension);
        return tile;
    }

    private static TileObject OpenEdgeTile(string name, TileType type, int size)
    {
        var tile = Tile(name, type, new Vector2Int(size, size), new TileAccessibility(false, false, false, false));
        foreach (var edge in new[] { tile.Accessibility.Top, tile.Accessibility.Bottom, tile.Accessibility.Left, tile.Accessibility.Right })
        {
            Array.Fill(edge, true);
        }

        return tile;
    }

    /// <summary>
    /// A TileConfig asset listing the tiles at frequency 1, with Build pressed.
    /// </summary>
    public static TileConfig Config(IEnumerable<TileObject> tiles)
    {
        var config = ScriptableObject.CreateInstance<TileConfig>();
        foreach (var tile in tiles)
        {
            Inspector.Add(config, "m_tiles", ("m_tileObject", tile), ("m_frequency", 1));
        }

        config.Build();
        return config;
    }

    /// <summary>
    /// One GameObject with MapGrid and MapManager (Reset sent as on adding them), the grid resized
    /// and refreshed, and the passes SealBorder, MainPath, InterestSite, RandomExpansion, Fill.
    /// </summary>
    public static MapManager Scene(Vector2Int dimension, TileConfig config)
    {
        var map = new GameObject("Map");
        var grid = map.AddComponent<MapGrid>();
        var manager = map.AddComponent<MapManager>();
        map.SendMessage("Reset");
        Inspector.Set(grid, "m_dimension", dimension);
        grid.Refresh();

        manager.TileConfig = config;
        manager.MapPasses = new List<BaseMapPass>
        {
            Pass<SealBorderPass>(),
            PathPass<MainPathPass>(),
            PathPass<InterestSitePass>(),
            Pass<RandomExpansionPass>(),
            Pass<FillPass>()
        };
        return manager;
    }

    public static T Pass<T>() where T : BaseMapPass, new()
    {
        var pass = ScriptableObject.CreateInstance<T>();
        pass.name = typeof(T).Name;
        return pass;
    }

    public static T PathPass<T>() where T : BaseMapPass, new()
    {
        var pass = Pass<T>();
        Inspector.Set(pass, "m_pathFinder", new AStarPathFinder());
        return pass;
    }

    /// <summary>
    /// Play mode: a marker at the position, a player prefab with TestPlayer and an EntryLogic sent
    /// Start; the player it spawns is sent Start and returned.
    /// </summary>
    public static TestPlayer Spawn(Vector3 position)
    {
        var marker = new GameObject("Marker");
        marker.transform.position = position;
        var prefab = new GameObject("Player");
        prefab.AddComponent<TestPlayer>();
        var entryLogic = new GameObject("EntryLogic").AddComponent<EntryLogic>();
        Inspector.Set(entryLogic, "m_position", marker.transform);
        Inspector.Set(entryLogic, "m_playerPrefab", prefab);

        var before = Object.FindObjectsOfType<TestPlayer>();
        entryLogic.SendMessage("Start");
        var player = Object.FindObjectsOfType<TestPlayer>().Except(before).Single();
        player.SendMessage("Start");
        return player;
    }

    /// <summary>
    /// One character a cell, top row first: E entry, X exit, W waypoint, I interest, '.' a basic
    /// tile with an open corner, '#' a closed one, '?' an unassigned cell.
    /// </summary>
    public static string Render(MapGrid grid)
    {
        var text = new StringBuilder();
        for (var j = grid.Dimension.y - 1; j >= 0; j--)
        {
            for (var i = 0; i < grid.Dimension.x; i++)
            {
                var tile = grid.GetCell(i, j).Tile;
                text.Append(tile == null ? '?' : tile.Type switch
                {
                    TileType.ENTRY => 'E',
                    TileType.EXIT => 'X',
                    TileType.WAYPOINT => 'W',
                    TileType.INTEREST => 'I',
                    _ => tile.GetAccessibleIndices(i, j).Count > 0 ? '.' : '#'
                });
            }

            text.AppendLine();
        }

        return text.ToString();
    }

    public static int CountCells(MapGrid grid, Func<int, int, bool> rule) =>
        Enumerable.Range(0, grid.Dimension.x).Sum(i => Enumerable.Range(0, grid.Dimension.y).Count(j => rule(i, j)));

    public static int CountVertices(MapGrid grid, Func<int, int, bool> rule) =>
        Enumerable.Range(0, grid.Dimension.x + 1).Sum(i => Enumerable.Range(0, grid.Dimension.y + 1).Count(j => rule(i, j)));
}
