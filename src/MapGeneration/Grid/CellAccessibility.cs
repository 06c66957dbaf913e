/*
 * Holds four corner flags for one tile in Unity-serialized private fields and exposes them
 * read-only, so a value cannot change after construction. Equals and GetHashCode compare all four
 * flags by value. Deconstruct yields them in top-left, top-right, bottom-left, bottom-right order,
 * and ToString prints them as bits in that same order.
 */
using System;
using UnityEngine;

namespace MapGeneration.Grid
{
    /// <summary>
    /// 表示一个瓦片的四个角的可访问性。
    /// 如 [0100] 表示该瓦片只有右上角可访问。 
    /// </summary>
    [Serializable]
    public class CellAccessibility : IEquatable<CellAccessibility>
    {
        [SerializeField] private bool m_topLeft;
        [SerializeField] private bool m_topRight;
        [SerializeField] private bool m_bottomLeft;
        [SerializeField] private bool m_bottomRight;

        public bool TopLeft => m_topLeft;
        public bool TopRight => m_topRight;
        public bool BottomLeft => m_bottomLeft;
        public bool BottomRight => m_bottomRight;

        public CellAccessibility(bool topLeft, bool topRight, bool bottomLeft, bool bottomRight)
        {
            m_topLeft = topLeft;
            m_topRight = topRight;
            m_bottomLeft = bottomLeft;
            m_bottomRight = bottomRight;
        }

        /// <summary>
        /// Supports tuple-style deconstruction such as var (tl, tr, bl, br) = access.
        /// </summary>
        public void Deconstruct(out bool topLeft, out bool topRight, out bool bottomLeft, out bool bottomRight)
        {
            topLeft = TopLeft;
            topRight = TopRight;
            bottomLeft = BottomLeft;
            bottomRight = BottomRight;
        }

        public bool Equals(CellAccessibility other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;

            return TopLeft == other.TopLeft && TopRight == other.TopRight && BottomLeft == other.BottomLeft &&
                   BottomRight == other.BottomRight;
        }

        /// <summary>
        /// Hashes the same four flags that Equals compares, so equal values always produce the same
        /// hash.
        /// </summary>
        public override int GetHashCode() => (TopLeft, TopRight, BottomLeft, BottomRight).GetHashCode();

        public override string ToString()
        {
            // Example: flags (true, false, false, true) print as "[1001]".
            return $"[{BoolToString(m_topLeft)}{BoolToString(m_topRight)}{BoolToString(m_bottomLeft)}{BoolToString(m_bottomRight)}]";
        }

        private string BoolToString(bool value)
        {
            return value ? "1" : "0";
        }
    }
}
