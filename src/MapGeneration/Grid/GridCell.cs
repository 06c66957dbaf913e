/*
 * Tracks whether one grid cell holds a tile and which tile it holds; a new cell starts unassigned
 * with no tile.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using MapGeneration.Tile;

namespace MapGeneration.Grid
{
    [Serializable]
    public class GridCell
    {
        [SerializeField] private bool m_assigned;
        [SerializeField] private TileObject m_tile;

        public bool Assigned => m_assigned;
        public TileObject Tile => m_tile;

        public GridCell()
        {
            m_assigned = false;
            m_tile = null;
        }

        /// <summary>
        /// Assigning over an occupied cell first clears it and then stores the new tile, so the
        /// previous tile reference is dropped.
        /// </summary>
        public void Assign(TileObject tile)
        {
            if (m_assigned)
            {
                Clean();
            }

            m_assigned = true;
            m_tile = tile;
        }

        public void Clean()
        {
            if (!m_assigned) return;

            m_assigned = false;
            m_tile = null;
        }
    }
}
