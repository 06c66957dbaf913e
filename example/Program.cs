// The start: does the Unity editor's and player's part for the map generator.
// Arguments: [seed] [size] [horizontal] [vertical] [frames] [--gizmos]
using System;
using System.Globalization;
using System.Linq;
using MapGeneration.Tile;
using UnityEngine;

// Flags starting with "--" are set aside before the positional values are read, so "--gizmos" may
// stand anywhere; "3 --gizmos 20" gives seed 3 and size 20.
var values = args.Where(arg => !arg.StartsWith("--")).ToArray();
string Arg(int index, string fallback) => index < values.Length ? values[index] : fallback;
var seed = int.Parse(Arg(0, "7"));
var size = int.Parse(Arg(1, "40"));
// InvariantCulture makes "-0.5" parse with a dot as the decimal mark, whatever the machine's
// locale.
var horizontal = float.Parse(Arg(2, "1"), CultureInfo.InvariantCulture);
var vertical = float.Parse(Arg(3, "-0.5"), CultureInfo.InvariantCulture);
var frames = int.Parse(Arg(4, "50"));

// Seeded before the scene is built and generated, so for a given seed every later
// UnityEngine.Random draw starts from the same state.
UnityEngine.Random.InitState(seed);
var manager = SceneBuilder.Scene(new Vector2Int(size, size), SceneBuilder.Config(SceneBuilder.TileSet("A")));
var grid = manager.Grid;

manager.GenerateMap();
Console.WriteLine(SceneBuilder.Render(grid));
if (args.Contains("--gizmos"))
{
    grid.SendMessage("OnDrawGizmos");
}

manager.ReplaceTileConfig(SceneBuilder.Config(SceneBuilder.TileSet("B")));
var tiles = grid.GetComponentsInChildren<TileObject>();
// Set B's tiles are all named with a "B_" prefix, so this counts the grid's tiles that now come
// from set B.
Console.WriteLine($"Replaced {tiles.Count(tile => tile.name.StartsWith("B_"))} of {tiles.Length} tiles with set B");

Application.isPlaying = true;
Time.deltaTime = 0.02f;
Input.SetAxis("Horizontal", horizontal);
Input.SetAxis("Vertical", vertical);
var player = SceneBuilder.Spawn(tiles.First(tile => tile.Type == TileType.ENTRY).transform.position);
Console.WriteLine($"Player spawned at {player.transform.position}");
for (var frame = 0; frame < frames; frame++)
{
    // One call stands for one frame of Time.deltaTime 0.02, so the default 50 frames are one
    // second of held input.
    player.SendMessage("Update");
}
Console.WriteLine($"Player at {player.transform.position} after {frames} frames");
Application.isPlaying = false;

manager.CleanMap();
Console.WriteLine($"After CleanMap: {grid.transform.childCount} tile objects, " +
                  $"{SceneBuilder.CountCells(grid, grid.IsAssigned)} assigned cells, " +
                  $"{SceneBuilder.CountVertices(grid, grid.IsVertexLocked)} locked vertices");
