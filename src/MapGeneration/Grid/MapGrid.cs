/*
 * Holds a grid of cells whose corners are vertices that can be active and locked, and spawns tile
 * prefabs onto it. Refresh allocates the (x+1)·(y+1) vertex array and the x·y cell array, and the
 * vertex and cell accessors index into them, so it must run before any query. A tile is checked by
 * CanAssignTile or CanPlaceTile and then spawned by AssignUnchecked, which locks every vertex of
 * its footprint to the tile's edge pattern and marks the covered cells. CleanCells and CleanRegion
 * undo this state, and OnDrawGizmos shows each vertex's flags.
 */
using System;
using System.Collections.Generic;
using MapGeneration.Tile;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MapGeneration.Grid
{
    public class MapGrid : MonoBehaviour, ISerializationCallbackReceiver
    {
        [SerializeField, Tooltip("Size of the map in tiles")] private Vector2Int m_dimension = new Vector2Int(20, 20);
        [SerializeField, Tooltip("Size of a single cell in meters")] private Vector2 m_cellSize = new Vector2(25f, 25f);
        /// <summary>
        /// Not serialized; recomputed from dimension and cell size in OnAfterDeserialize, so 20×20
        /// cells of 25 m give 500×500.
        /// </summary>
        [Tooltip("Size of the map in meters")]
        private Vector2 m_mapSize = Vector2.zero;

        /// <summary>
        /// Flat vertex array of (x+1)·(y+1) entries, filled by Refresh; hidden from the inspector
        /// but saved with the component.
        /// </summary>
        [HideInInspector, SerializeField] private GridVertex[] m_vertices;
        [HideInInspector, SerializeField] private GridCell[] m_cells;

        /// <summary>
        /// Tiles spawned by AssignUnchecked; not serialized, and emptied only by CleanCells.
        /// </summary>
        private List<TileObject> m_spawnedTiles = new List<TileObject>();

        public Vector2Int Dimension => m_dimension;
        public Vector2 CellSize => m_cellSize;

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor, so a new grid gets
        /// its arrays at once.
        /// </summary>
        void Reset()
        {
            Refresh();
        }

        public event Action OnConfigRefreshed;

        /// <summary>
        /// Normally this should be invoked once at the start of the scene lifecycle (OnEnable or Awake)
        /// Changing the configuration at runtime should be a design choice not a defect
        /// </summary>
        [Button]
        public void Refresh()
        {
            // Clears flags on the old arrays and destroys every child object before the arrays are
            // replaced; both calls return early while the arrays are still null.
            CleanVertices();
            CleanCells();

            // Vertices are stored column by column at index (y+1)·i + j, so on a 20×20 grid vertex
            // (2,3) sits at 21·2+3 = 45.
            m_vertices = new GridVertex[(m_dimension.x + 1) * (m_dimension.y + 1)];
            for (int i = 0; i < m_dimension.x + 1; i++)
            {
                for (int j = 0; j < m_dimension.y + 1; j++)
                {
                    m_vertices[(m_dimension.y + 1) * i + j] = new GridVertex();
                }
            }

            // Cells use the same layout with stride y: cell (2,3) on a 20×20 grid is index 20·2+3
            // = 43.
            m_cells = new GridCell[m_dimension.x * m_dimension.y];
            for (int i = 0; i < m_dimension.x; i++)
            {
                for (int j = 0; j < m_dimension.y; j++)
                {
                    m_cells[m_dimension.y * i + j] = new GridCell();
                }
            }

            // Raised only after both arrays exist, so listeners can query the new grid.
            OnConfigRefreshed?.Invoke();
        }

        /// <summary>
        /// No bounds check: i must lie in 0..x and j in 0..y; a j above y lands in the next column
        /// instead of throwing.
        /// </summary>
        public GridVertex GetVertex(int i, int j) => m_vertices[(m_dimension.y + 1) * i + j];
        public bool IsVertexActive(int i, int j) => GetVertex(i, j).Active;
        public void SetVertexActive(int i, int j, bool active) => GetVertex(i, j).Active = active;
        /// <summary>
        /// Sets Active before Locked, so the Active setter logs only when the vertex was already
        /// locked with the other value.
        /// </summary>
        public void SetVertexActiveAndLock(int i, int j, bool active)
        {
            var vertex = GetVertex(i, j);
            vertex.Active = active;
            vertex.Locked = true;
        }
        public bool IsVertexLocked(int i, int j) => GetVertex(i, j).Locked;
        public void CleanVertices()
        {
            if (m_vertices == null) return;

            foreach (var vert in m_vertices)
            {
                // Unlocks before clearing Active so the setter never logs for a vertex that was
                // locked and active.
                vert.Locked = false;
                vert.Active = false;
            }
        }

        /// <summary>
        /// Cells run 0..x-1 and 0..y-1; cell (i,j) has vertex (i,j) as bottom-left and (i+1,j+1) as
        /// top-right.
        /// </summary>
        public GridCell GetCell(int i, int j) => m_cells[m_dimension.y * i + j];

        /// <summary>
        /// Local centre of the cell on the XZ plane; with 25 m cells, cell (0,0) is at (12.5, 0,
        /// 12.5).
        /// </summary>
        public Vector3 GetCellCenterLocal(int i, int j) => new Vector3(m_cellSize.x * (i + 0.5f), 0f, m_cellSize.y * (j + 0.5f));
        /// <summary>
        /// Adds only the transform position, not its rotation or scale.
        /// </summary>
        public Vector3 GetCellCenterWorld(int i, int j) => this.transform.position + GetCellCenterLocal(i, j); 

        public CellAccessibility GetCellAccessibility(int i, int j)
        {
            bool topLeft = IsVertexActive(i, j + 1);
            bool topRight = IsVertexActive(i + 1, j + 1);
            bool bottomLeft = IsVertexActive(i, j);
            bool bottomRight = IsVertexActive(i + 1, j);
            
            return new CellAccessibility(topLeft, topRight, bottomLeft, bottomRight);
        }

        public void SetCellAccessibility(int i, int j, CellAccessibility accessibility)
        {
            SetVertexActive(i, j, accessibility.BottomLeft);
            SetVertexActive(i+1, j, accessibility.BottomRight);
            SetVertexActive(i, j+1, accessibility.TopLeft);
            SetVertexActive(i+1, j+1, accessibility.TopRight);
        }
        
        public void SetCellAccessibilityAndLock(int i, int j, CellAccessibility accessibility)
        {
            SetVertexActiveAndLock(i, j, accessibility.BottomLeft);
            SetVertexActiveAndLock(i + 1, j, accessibility.BottomRight);
            SetVertexActiveAndLock(i, j + 1, accessibility.TopLeft);
            SetVertexActiveAndLock(i + 1, j + 1, accessibility.TopRight);
        }

        /// <summary>
        /// Requires every border vertex of the footprint to equal the tile's pattern exactly,
        /// ignoring locks and interior vertices. For a 2×1 tile at (3,4), maxX = 5 and maxZ = 5:
        /// the four corners are compared, the x loop checks (4,4) against Bottom[0] and (4,5)
        /// against Top[0], and the y loop runs no times.
        /// </summary>
        public bool IsTileMatch(int i, int j, TileObject tile)
        {
            int maxX = i + tile.Dimension.x;
            int maxZ = j + tile.Dimension.y;

            // A tile may end exactly on the last vertex row, since maxX = x is still a valid
            // vertex index.
            if (maxX > m_dimension.x || maxZ > m_dimension.y) return false;
            
            //Check each corner
            if (IsVertexActive(i, j) != tile.Accessibility.BottomLeft) return false;
            if (IsVertexActive(maxX, j) != tile.Accessibility.BottomRight) return false;
            if (IsVertexActive(i, maxZ) != tile.Accessibility.TopLeft) return false;
            if (IsVertexActive(maxX, maxZ) != tile.Accessibility.TopRight) return false;

            //bottom and top borders
            for (int v = 1; v < tile.Dimension.x; ++v)
            {
                // Bottom and Top hold Dimension.x − 1 entries, one per vertex between the corners.
                if (IsVertexActive(i + v, j) != tile.Accessibility.Bottom[v - 1]) return false;
                if (IsVertexActive(i + v, maxZ) != tile.Accessibility.Top[v - 1]) return false;
            }

            //left and right borders
            for (int v = 1; v < tile.Dimension.y; ++v)
            {
                // Left and Right likewise hold Dimension.y − 1 entries.
                if (IsVertexActive(i, j + v) != tile.Accessibility.Left[v - 1]) return false;
                if (IsVertexActive(maxX, j + v) != tile.Accessibility.Right[v - 1]) return false;
            }
            return true;
        }

        /// <summary>
        /// Differs from IsTileMatch: a mismatch is allowed on an unlocked vertex, because placing
        /// the tile overwrites it. Only locked mismatches, any locked interior vertex, or an
        /// assigned cell reject the spot.
        /// </summary>
        public bool CanAssignTile(int i, int j, TileObject tile)
        {
            int maxX = i + tile.Dimension.x;
            int maxZ = j + tile.Dimension.y;

            if(maxX > m_dimension.x || maxZ > m_dimension.y) return false;
            // A vertex blocks only if it is both locked and different; an unlocked one is
            // overwritten by AssignUnchecked.
            if(IsVertexActive(i, j) != tile.Accessibility.BottomLeft && IsVertexLocked(i, j)) return false;
            if(IsVertexActive(maxX, j) != tile.Accessibility.BottomRight && IsVertexLocked(maxX, j)) return false;
            if(IsVertexActive(i, maxZ) != tile.Accessibility.TopLeft && IsVertexLocked(i, maxZ)) return false;
            if(IsVertexActive(maxX, maxZ) != tile.Accessibility.TopRight && IsVertexLocked(maxX, maxZ)) return false;

            //central vertices and cells; a one-cell-wide tile has no interior vertex
            for(int u = 0; u < tile.Dimension.x; ++u)
            {
                for (int v = 0; v < tile.Dimension.y; ++v)
                {
                    // Rejects any covered cell already assigned and any interior vertex (u and v
                    // both above zero) that is locked; u and v stop before the far edge, so border
                    // vertices are left to the checks around this loop.
                    if(IsAssigned(i + u, j + v) || u > 0 && v > 0 && IsVertexLocked(i + u, j + v)) return false;
                }

            }

            //bottom and top borders
            for(int u = 1; u < tile.Dimension.x; ++u)
            {
                if(IsVertexActive(i + u, j) != tile.Accessibility.Bottom[u - 1] && IsVertexLocked(i + u, j)) return false;
                if(IsVertexActive(i + u, maxZ) != tile.Accessibility.Top[u - 1] && IsVertexLocked(i + u, maxZ)) return false;
            }

            //left and right borders
            for (int v = 1; v < tile.Dimension.y; ++v)
            {
                if(IsVertexActive(i, j + v) != tile.Accessibility.Left[v - 1] && IsVertexLocked(i, j + v)) return false;
                if(IsVertexActive(maxX, j + v) != tile.Accessibility.Right[v - 1] && IsVertexLocked(maxX, j + v)) return false;
            }

            return true;
        }

        /// <summary>
        /// Stricter than CanAssignTile: every vertex of the footprint, border included, must be
        /// unlocked, so the tile cannot share an edge with one already spawned; cell assignment is
        /// not checked.
        /// </summary>
        public bool CanPlaceTile(int i, int j, TileObject tile)
        {
            int maxX = i + tile.Dimension.x;
            int maxZ = j + tile.Dimension.y;

            if(maxX > m_dimension.x || maxZ > m_dimension.y) return false;
          
            for(int u = 0; u < tile.Dimension.x + 1; ++u)
            {
                for (int v = 0; v < tile.Dimension.y + 1; ++v)
                {
                    if(IsVertexLocked(i + u, j + v)) return false;
                }

            }

            return true;
        }

        private GameObject AssignUnchecked(int i, int j, TileObject tile)
        {
            // Moves from the centre of the bottom-left cell by half the tile's extra width and
            // depth to reach the footprint centre: a 2×2 tile at (0,0) with 25 m cells lands at
            // (25, 0, 25) plus the grid position.
            Vector3 worldPos = GetCellCenterWorld(i, j) +
                              new Vector3(
                                  0.5f * ((tile.Dimension.x - 1) * CellSize.x), 0f,
                                  0.5f * ((tile.Dimension.y - 1) * CellSize.y));

            // Parented under the grid, so CleanCells destroys it along with the other children.
            var instance = GameObject.Instantiate(tile.gameObject, this.transform);
            instance.transform.position = worldPos;
            
            int maxX = i + tile.Dimension.x;
            int maxZ = j + tile.Dimension.y;

            // Both callers only let a locked vertex through when its value already matches, so
            // these writes do not trigger the locked-vertex error.
            SetVertexActiveAndLock(i, j, tile.Accessibility.BottomLeft);
            SetVertexActiveAndLock(maxX, j, tile.Accessibility.BottomRight);
            SetVertexActiveAndLock(i, maxZ, tile.Accessibility.TopLeft);
            SetVertexActiveAndLock(maxX, maxZ, tile.Accessibility.TopRight);

            //Lock rest of vertices in tile
            for(int u = 1; u < tile.Dimension.x; ++u)
            {
                for (int v = 1; v < tile.Dimension.y; ++v)
                {
                    // Interior vertices are forced inactive and locked, so both placement checks
                    // reject later footprints that reach into this tile.
                    SetVertexActiveAndLock(i + u, j + v, false);
                }
            }

            for(int u = 1; u < tile.Dimension.x; ++u)
            {
                SetVertexActiveAndLock(i + u, j, tile.Accessibility.Bottom[u - 1]);
                SetVertexActiveAndLock(i + u, maxZ, tile.Accessibility.Top[u - 1]);
            }

            for (int v = 1; v < tile.Dimension.y; ++v)
            {
                SetVertexActiveAndLock(i, j + v, tile.Accessibility.Left[v - 1]);
                SetVertexActiveAndLock(maxX, j + v, tile.Accessibility.Right[v - 1]);
            }

            //assign underlying cells for debug purposes
            TileObject tileObject = instance.GetComponent<TileObject>();
            for(int u = 0; u < tile.Dimension.x; ++u)
            {
                for(int v = 0; v < tile.Dimension.y; ++v)
                {
                    // Cells reference the spawned copy's TileObject, not the prefab passed in.
                    GetCell(i + u, j + v).Assign(tileObject);
            }
            }
            
            m_spawnedTiles.Add(tileObject);
            return instance;
        }

        /// <summary>
        /// Returns null when CanAssignTile rejects the spot, otherwise the spawned instance.
        /// </summary>
        public GameObject Assign(int i, int j, TileObject tile)
        {
            if (!CanAssignTile(i, j, tile))
            {
                return null;
            }

            return AssignUnchecked(i, j, tile);
        }

        /// <summary>
        /// Same as Assign but gated by the stricter CanPlaceTile.
        /// </summary>
        public GameObject Place(int i, int j, TileObject tile)
        {
            if (!CanPlaceTile(i, j, tile))
            {
                return null;
            }

            return AssignUnchecked(i, j, tile);
        }

        /// <summary>
        /// w and h count cells: the vertex loop covers w+1 by h+1 vertices and the cell loop w by h
        /// cells. Spawned objects and m_spawnedTiles are not touched.
        /// </summary>
        public void CleanRegion(int i, int j, int w, int h)
        {
            for(int u = i; u < i + w + 1; ++u)
            {
                for(int v = j; v < j + h + 1; ++v)
                {
                    GetVertex(u, v).Clean();
                }
            }
            for (int u = i; u < i + w; ++u)
            {
                for(int v = j; v < j + h; ++v)
                {
                    GetCell(u, v).Clean();
                }
            }
        }

        public bool IsAssigned(int i, int j) => GetCell(i, j).Assigned;

        public void CleanCells()
        {
            if (m_cells == null) return;

            foreach (var cell in m_cells)
            {
                cell.Clean();
            }
            
            if (!Application.isPlaying)
            {
                // DestroyImmediate removes the child at once and shifts the rest down, so index 0
                // is taken each time, once per original child.
                for (int i = this.transform.childCount; i > 0; --i)
                {
                    DestroyImmediate(this.transform.GetChild(0).gameObject);
                }
            }
            else
            {
                // Destroy takes effect at the end of the frame, so the children stay in place
                // while this loop walks them.
                foreach (Transform child in this.transform)
                {
                    Destroy(child.gameObject);
                }
            }
            
            m_spawnedTiles.Clear();
        }

        /// <summary>
        /// Collects active vertices on the border of a w×h cell region: the first loop takes the
        /// bottom and top rows with their corners, the second the left and right columns without
        /// them. For w = 2, h = 1 the second loop runs no times and up to six vertices come from
        /// the first. With h = 0 the two rows coincide, so each active vertex there is added twice.
        /// </summary>
        public List<Vector2Int> GetRegionAccessibleVertexIndices(int i, int j, int w, int h)
        {
            var result = new List<Vector2Int>();
            for (int u = 0; u <= w; ++u)
            {
                if (IsVertexActive(i + u, j)) result.Add(new Vector2Int(i + u, j));
                if (IsVertexActive(i + u, j + h)) result.Add(new Vector2Int(i + u, j + h));
            }

            for (int v = 1; v <= h - 1; ++v)
            {
                if (IsVertexActive(i, j + v)) result.Add(new Vector2Int(i, j + v));
                if (IsVertexActive(i + w, j + v)) result.Add(new Vector2Int(i + w, j + v));
            }

            return result;
        }

        /// <summary>
        /// Lines and spheres are drawn from the world origin, without the transform offset used by
        /// GetCellCenterWorld.
        /// </summary>
        void OnDrawGizmos()
        {
            for (int i = 0; i < m_dimension.x + 1; ++i)
            {
                Vector3 from = new Vector3(i * m_cellSize.x, 0f, 0f);
                Vector3 to = new Vector3(i * m_cellSize.x, 0f, m_dimension.y * m_cellSize.y);
                Gizmos.DrawLine(from, to);
            }

            for (int j = 0; j < m_dimension.y + 1; ++j)
            {
                Vector3 from = new Vector3(0f, 0f, j * m_cellSize.y);
                Vector3 to = new Vector3(m_dimension.x * m_cellSize.x, 0f, j * m_cellSize.y);
                Gizmos.DrawLine(from, to);
            }

            for (int i = 0; i < m_dimension.x + 1; ++i)
            {
                for (int j = 0; j < m_dimension.y + 1; ++j)
                {
                    // Green and gray mark locked active and inactive vertices, yellow and red
                    // unlocked ones.
                    if (IsVertexLocked(i, j))
                    {
                        Gizmos.color = IsVertexActive(i, j) ? Color.green : Color.gray;
                        Gizmos.DrawSphere(new Vector3(i * m_cellSize.x, 0f, j * m_cellSize.y), 0.5f);
                    }
                    else
                    {
                        Gizmos.color = IsVertexActive(i, j) ? Color.yellow : Color.red;
                        Gizmos.DrawSphere(new Vector3(i * m_cellSize.x, 0f, j * m_cellSize.y), 0.5f);
                    }
                        
                }
            }
        }

        public void OnBeforeSerialize()
        {
            
        }

        public void OnAfterDeserialize()
        {
            m_mapSize = new Vector2(m_dimension.x * m_cellSize.x, m_dimension.y * m_cellSize.y);
        }
    }
}
