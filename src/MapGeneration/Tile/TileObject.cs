/*
 * Component on a placed tile holding its size in cells, its type and its accessibility. Editing
 * the size in the inspector resizes the accessibility's edge arrays to match. GetAccessibleIndices
 * turns the accessibility flags into grid vertex coordinates for a tile placed at a given base
 * vertex.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MapGeneration.Tile
{
	public class TileObject : MonoBehaviour
	{
		/// <summary>
		/// Odin calls OnDimensionChange when this value is edited in the inspector.
		/// </summary>
		[SerializeField, OnValueChanged(nameof(OnDimensionChange))] private Vector2Int m_dimension = new Vector2Int(1, 1);

		public Vector2Int Dimension => m_dimension;

		[HideInInspector] [SerializeField] private TileType m_type;

		public TileType Type => m_type;

		[SerializeField] private TileAccessibility m_accessibility;

		public TileAccessibility Accessibility => m_accessibility;
		
		public void CopyFrom(TileObject other)
		{
			m_dimension = other.m_dimension;
			m_type = other.m_type;
			m_accessibility = other.m_accessibility;
		}

		private void OnDimensionChange()
		{
			m_accessibility.ChangeDimension(m_dimension);
		}

		/// <summary>
		/// Example: a 2 by 1 tile at (4, 6) has corners (4, 6), (6, 6), (4, 7) and (6, 7), and
		/// Top[0] maps to (5, 7). The edge arrays must have the lengths set by ChangeDimension, or
		/// the loops index past them.
		/// </summary>
		public List<Vector2Int> GetAccessibleIndices(int baseX, int baseY)
		{
			var indices = new List<Vector2Int>();

			var (topLeft, topRight, bottomLeft, bottomRight) = m_accessibility;
			
			if (bottomLeft)
			{
				indices.Add(new Vector2Int(baseX, baseY));
			}

			if (bottomRight)
			{
				indices.Add(new Vector2Int(baseX + Dimension.x, baseY));
			}
			
			if (topLeft)
			{
				indices.Add(new Vector2Int(baseX, baseY + Dimension.y));
			}

			if (topRight)
			{
				indices.Add(new Vector2Int(baseX + Dimension.x, baseY + Dimension.y));
			}

			for (var xi = 0; xi < Dimension.x - 1; xi++)
			{
				if (m_accessibility.Top[xi])
				{
					indices.Add(new Vector2Int(baseX + xi + 1, baseY + Dimension.y));
				}

				if (m_accessibility.Bottom[xi])
				{
					indices.Add(new Vector2Int(baseX + xi + 1, baseY));
				}
			}
			
			for (var yi = 0; yi < Dimension.y - 1; yi++)
			{
				if (m_accessibility.Left[yi])
				{
					indices.Add(new Vector2Int(baseX, baseY + yi + 1));
				}

				if (m_accessibility.Right[yi])
				{
					indices.Add(new Vector2Int(baseX + Dimension.x, baseY + yi + 1));
				}
			}

			return indices;
		}
	}
}
