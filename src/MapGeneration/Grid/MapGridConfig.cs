/*
 * Asset holding a cell size and grid dimension, created from the MapGeneration/Config menu and
 * exposed read-only.
 */
using UnityEngine;

namespace MapGeneration.Grid
{
    [CreateAssetMenu(menuName = "MapGeneration/Config/MapGridConfig")]
    public class MapGridConfig : ScriptableObject
    {
        [SerializeField] private Vector2 m_cellSize;
        [SerializeField] private Vector2Int m_dimension;

        public Vector2 CellSize => m_cellSize;
        public Vector2Int Dimension => m_dimension;
    }
}
