/*
 * Describes which vertices of a tile can be walked through: four corner flags plus one flag per
 * inner vertex along each edge. ChangeDimension sizes the edge arrays to a tile's size. A tile
 * with no inner edge flags is basic and converts to a grid cell accessibility used as a tile
 * lookup key. Equality and hashing compare all flags by content, so the type works as a dictionary
 * key.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace MapGeneration.Tile
{
	[Serializable]
	public class TileAccessibility : IEquatable<TileAccessibility>
	{
		[SerializeField] private bool m_topLeft;
		[SerializeField] private bool m_topRight;
		[SerializeField] private bool m_bottomLeft;
		[SerializeField] private bool m_bottomRight;
		/// <summary>
		/// Each edge array holds the inner vertices of that edge, one fewer than the tile's cells
		/// along it.
		/// </summary>
		[SerializeField] private bool[] m_top;
		[SerializeField] private bool[] m_bottom;
		[SerializeField] private bool[] m_left;
		[SerializeField] private bool[] m_right;

		public bool TopLeft
		{
			get => m_topLeft;
			set => m_topLeft = value;
		}
	
		public bool TopRight
		{
			get => m_topRight;
			set => m_topRight = value;
		}
	
		public bool BottomLeft
		{
			get => m_bottomLeft;
			set => m_bottomLeft = value;
		}
		
		public bool BottomRight
		{
			get => m_bottomRight;
			set => m_bottomRight = value;
		}

		public bool[] Top
		{
			get => m_top;
			set => m_top = value;
		}
	
		public bool[] Bottom
		{
			get => m_bottom;
			set => m_bottom = value;
		}
		
		public bool[] Left
		{
			get => m_left;
			set => m_left = value;
		}
		
		public bool[] Right
		{
			get => m_right;
			set => m_right = value;
		}

		public TileAccessibility(bool topLeft, bool topRight, bool bottomLeft, bool bottomRight)
		{
			m_topLeft = topLeft;
			m_topRight = topRight;
			m_bottomLeft = bottomLeft;
			m_bottomRight = bottomRight;
		}

		public void Deconstruct(out bool topLeft, out bool topRight, out bool bottomLeft, out bool bottomRight)
		{
			topLeft = m_topLeft;
			topRight = m_topRight;
			bottomLeft = m_bottomLeft;
			bottomRight = m_bottomRight;
		}
	
		/// <summary>
		/// Example: dimension (3, 2) gives top and bottom arrays of length 2 and left and right
		/// arrays of length 1; a 1 by 1 tile gets empty arrays.
		/// </summary>
		public void ChangeDimension(Vector2Int dimension)
		{
			// length did not change
			if (m_top != null && m_top.Length == dimension.x - 1 &&
			    m_left != null && m_left.Length == dimension.y - 1)
			{
				// Returning early keeps the flags already set when the size is unchanged;
				// otherwise all four arrays are replaced by fresh all-false ones, dropping the old
				// flags.
				return;
			}

			m_top = new bool[dimension.x - 1];
			m_bottom = new bool[dimension.x - 1];
			m_left = new bool[dimension.y - 1];
			m_right = new bool[dimension.y - 1];
		}

		private Grid.CellAccessibility ToCellAccessibilityUnchecked()
		{
			return new Grid.CellAccessibility(m_topLeft, m_topRight, m_bottomLeft, m_bottomRight);
		}

		/// <summary>
		/// Only the top and left arrays are checked; a tile counts as basic when those carry no
		/// inner vertices, as a 1 by 1 tile does.
		/// </summary>
		public bool IsBasic()
		{
			return IsEmpty(m_top) && IsEmpty(m_left);
		}

		private static bool IsEmpty<T>(T[] arr)
		{
			return arr == null || arr.Length == 0;
		}

		private static bool[] OrEmpty(bool[] arr) => arr ?? Array.Empty<bool>();

		public Grid.CellAccessibility ToCellAccessibility()
		{
			if (!IsBasic())
			{
				// Non-basic accessibility has no cell equivalent, so callers get null and must
				// handle it.
				return null;
			}

			return ToCellAccessibilityUnchecked();
		}

		/// <summary>
		/// Same conversion as the overload above, but reports success as the return value and the
		/// result through the out parameter.
		/// </summary>
		public bool ToCellAccessibility(out Grid.CellAccessibility type)
		{
			var isBasic = IsBasic();
			if (isBasic)
			{
				type = ToCellAccessibilityUnchecked();
				return isBasic;
			}

			type = null;
			return isBasic;
		}

		public bool Equals(TileAccessibility other)
		{
			if (other == null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			// A null edge array counts as empty, as in IsBasic.
			return m_topLeft == other.m_topLeft && m_topRight == other.m_topRight && m_bottomLeft == other.m_bottomLeft && m_bottomRight == other.m_bottomRight && OrEmpty(m_top).SequenceEqual(OrEmpty(other.m_top)) && OrEmpty(m_bottom).SequenceEqual(OrEmpty(other.m_bottom)) && OrEmpty(m_left).SequenceEqual(OrEmpty(other.m_left)) && OrEmpty(m_right).SequenceEqual(OrEmpty(other.m_right));
		}
		/// <summary>
		/// The exact type check makes an instance of a derived type unequal to a base instance even
		/// with the same flags.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
			{
				return false;
			}

			if (ReferenceEquals(this, obj))
			{
				return true;
			}

			if (obj.GetType() != GetType())
			{
				return false;
			}

			return Equals((TileAccessibility)obj);
		}

		/// <summary>
		/// The arrays are hashed by content, as Equals compares them, so equal objects hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			// Each step multiplies by the odd constant 397 before XOR, so the order of fields
			// affects the hash.
			int hashCode = m_topLeft.GetHashCode();
			hashCode = (hashCode * 397) ^ m_topRight.GetHashCode();
			hashCode = (hashCode * 397) ^ m_bottomLeft.GetHashCode();
			hashCode = (hashCode * 397) ^ m_bottomRight.GetHashCode();
			hashCode = (hashCode * 397) ^ StructuralComparisons.StructuralEqualityComparer.GetHashCode(OrEmpty(m_top));
			hashCode = (hashCode * 397) ^ StructuralComparisons.StructuralEqualityComparer.GetHashCode(OrEmpty(m_bottom));
			hashCode = (hashCode * 397) ^ StructuralComparisons.StructuralEqualityComparer.GetHashCode(OrEmpty(m_left));
			hashCode = (hashCode * 397) ^ StructuralComparisons.StructuralEqualityComparer.GetHashCode(OrEmpty(m_right));
			return hashCode;
		}
	}
}
