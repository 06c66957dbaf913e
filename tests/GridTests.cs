/*
 * Checks MapGrid's bookkeeping: placing and assigning tiles, matching tiles against vertex states,
 * cleaning a region and reading cell and region accessibility. Each test builds a fresh map with
 * SceneBuilder.Scene over one shared TileConfig from tile set A. It sets cells or vertices, then
 * reads IsAssigned, IsVertexLocked and IsVertexActive, often counted with SceneBuilder.CountCells
 * and CountVertices. A grid w cells wide has vertices 0 to w, so a size-n tile at cell (i, j)
 * spans vertices i to i + n each way.
 */
using System.Linq;
using MapGeneration.Grid;
using MapGeneration.Tile;
using UnityEngine;
using Xunit;

public class GridTests
{
    private static readonly TileConfig Tiles = SceneBuilder.Config(SceneBuilder.TileSet("A"));
    private static TileObject Entry => Tiles.EntryTiles.Sample();

    private static MapGrid Grid(int width, int height) => SceneBuilder.Scene(new Vector2Int(width, height), Tiles).Grid;

    private static TileObject Basic(bool topLeft, bool topRight, bool bottomLeft, bool bottomRight) =>
        Tiles.BasicTiles[new CellAccessibility(topLeft, topRight, bottomLeft, bottomRight)].Sample();

    [Fact]
    public void RefreshRebuildsForTheDimensionAndDropsPlacedTiles()
    {
        var grid = Grid(4, 4);
        grid.Place(1, 1, Entry);
        var refreshed = false;
        grid.OnConfigRefreshed += () => refreshed = true;

        // Set through Inspector so that an [OnValueChanged] handler on m_dimension runs as it
        // would in the editor; Refresh is still called after it.
        Inspector.Set(grid, "m_dimension", new Vector2Int(6, 3));
        grid.Refresh();

        Assert.True(refreshed);
        Assert.Equal(0, grid.transform.childCount);
        Assert.Equal(0, SceneBuilder.CountVertices(grid, (i, j) => grid.IsVertexLocked(i, j) || grid.IsVertexActive(i, j)));
        Assert.Equal(0, SceneBuilder.CountCells(grid, grid.IsAssigned));
    }

    [Fact]
    public void PlaceRefusesAnyLockedVertexWhileAssignTakesAMatchingLockedEdge()
    {
        var grid = Grid(6, 6);

        // The 2x2 entry is open on its four edge midpoints only.
        var entry = grid.Place(1, 1, Entry);
        Assert.NotNull(entry);
        // The 2x2 footprint's centre is vertex (2, 2), so an x and z of 50 mean 25 units a cell,
        // the scale that Helpers.Base inverts.
        Assert.Equal(new Vector3(50f, 0f, 50f), entry.transform.position);
        Assert.True(grid.IsAssigned(1, 1) && grid.IsAssigned(2, 2));
        Assert.True(grid.IsVertexLocked(2, 2) && !grid.IsVertexActive(2, 2));
        Assert.True(grid.IsVertexLocked(3, 2) && grid.IsVertexActive(3, 2));
        Assert.Null(grid.Place(0, 5, Entry));

        // Cell (3,1) shares the entry's locked right edge: closed at (3,1), open at (3,2).
        Assert.Null(grid.Place(3, 1, Basic(true, false, false, false)));
        // A tile with all corners closed clashes with the locked open vertex (3, 2). The next
        // tile's open top-left lands on (3, 2) and its closed bottom-left on (3, 1), the entry's
        // locked closed corner.
        Assert.Null(grid.Assign(3, 1, Basic(false, false, false, false)));
        Assert.NotNull(grid.Assign(3, 1, Basic(true, false, false, false)));
        // The same one-cell tile again matches every locked vertex, but its cell is taken.
        Assert.Null(grid.Assign(3, 1, Basic(true, false, false, false)));
        Assert.True(grid.IsVertexLocked(4, 2));
    }

    [Fact]
    public void IsTileMatchComparesEveryBoundaryVertexButNotTheInterior()
    {
        var grid = Grid(4, 4);
        foreach (var (x, y) in new[] { (2, 1), (2, 3), (1, 2), (3, 2) })
        {
            grid.SetVertexActive(x, y, true);
        }

        // At cell (1, 1), vertex (2, 2) is interior, so the match holds. At (2, 2) that vertex is
        // the entry's closed bottom-left corner, and at (3, 3) the footprint would reach vertex 5
        // of a 4-cell grid.
        grid.SetVertexActive(2, 2, true);
        Assert.True(grid.IsTileMatch(1, 1, Entry));
        Assert.False(grid.IsTileMatch(2, 2, Entry));
        Assert.False(grid.IsTileMatch(3, 3, Entry));

        grid.SetVertexActive(3, 2, false);
        Assert.False(grid.IsTileMatch(1, 1, Entry));
        grid.SetVertexActive(3, 2, true);
        grid.SetVertexActive(3, 3, true);
        Assert.False(grid.IsTileMatch(1, 1, Entry));
    }

    [Fact]
    public void CleanRegionFreesItsVerticesAndCellsOnly()
    {
        var grid = Grid(6, 6);
        grid.Place(1, 1, Entry);
        grid.Place(4, 4, Basic(false, false, false, false));

        grid.CleanRegion(1, 1, 2, 2);

        Assert.Equal(0, SceneBuilder.CountVertices(grid, (i, j) => i <= 3 && j <= 3 && (grid.IsVertexLocked(i, j) || grid.IsVertexActive(i, j))));
        Assert.Equal(0, SceneBuilder.CountCells(grid, (i, j) => i <= 2 && j <= 2 && grid.IsAssigned(i, j)));
        // The basic tile at (4, 4) spans vertices 4 to 5, outside the cleaned footprint, so it
        // keeps its cell and its locks.
        Assert.True(grid.IsAssigned(4, 4) && grid.IsVertexLocked(5, 5));
    }

    [Fact]
    public void CellAccessibilityMapsTheCornersOntoTheCellsVertices()
    {
        var grid = Grid(3, 3);

        // Corners run top-left, top-right, bottom-left, bottom-right; for cell (1, 1), top-left is
        // vertex (1, 2) and bottom-right is (2, 1).
        grid.SetCellAccessibility(1, 1, new CellAccessibility(true, false, false, true));
        Assert.True(grid.IsVertexActive(1, 2) && grid.IsVertexActive(2, 1));
        Assert.False(grid.IsVertexActive(1, 1) || grid.IsVertexActive(2, 2) || grid.IsVertexLocked(1, 2));
        Assert.Equal(new CellAccessibility(true, false, false, true), grid.GetCellAccessibility(1, 1));

        grid.SetCellAccessibilityAndLock(0, 0, new CellAccessibility(false, false, true, false));
        Assert.Equal(new CellAccessibility(false, false, true, false), grid.GetCellAccessibility(0, 0));
        Assert.Equal(4, SceneBuilder.CountVertices(grid, grid.IsVertexLocked));
        Assert.True(grid.IsVertexLocked(1, 1));
    }

    [Fact]
    public void RegionAccessibleVerticesAreThePerimetersActiveVerticesOnce()
    {
        var grid = Grid(4, 4);
        foreach (var (x, y) in new[] { (1, 1), (1, 3), (3, 2), (2, 2), (0, 0) })
        {
            grid.SetVertexActive(x, y, true);
        }

        var indices = grid.GetRegionAccessibleVertexIndices(1, 1, 2, 2);

        // Array equality is ordered, so this also fixes the order. (2, 2) is interior and (0, 0)
        // lies outside the perimeter of vertices 1 to 3.
        Assert.Equal(new[] { new Vector2Int(1, 1), new Vector2Int(1, 3), new Vector2Int(3, 2) }, indices.ToArray());
    }
}
