/*
 * Holds one grid vertex's active flag plus a lock; changing the active value of a locked vertex
 * logs an error but still applies.
 */
using System;
using UnityEngine;

namespace MapGeneration.Grid
{
    /// <summary>
    /// This class encodes a state of a vertex in our grid
    /// </summary>
    [Serializable]
    public class GridVertex
    {
        [SerializeField] private bool m_active;
        [SerializeField] private bool m_locked;

        public bool Active
        {
            get => m_active;
            set
            {
                if (m_locked && m_active != value)
                {
                    Debug.LogError("Set locked vertex!");
                }

                m_active = value;
            }
        }

        public bool Locked
        {
            get => m_locked;
            set => m_locked = value;
        }

        public GridVertex()
        {
            m_active = false;
            m_locked = false;
        }

        /// <summary>
        /// Writes the fields directly, so unlike the Active setter it never logs, even on a locked
        /// vertex.
        /// </summary>
        public void Clean()
        {
            m_locked = false;
            m_active = false;
        }
    }
}
