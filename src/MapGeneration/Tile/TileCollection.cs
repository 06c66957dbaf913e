/*
 * Holds weighted tile lists and a config that sorts tiles into them. TileConfig.Build splits its
 * raw tile list by tile type into named collections, and basic tiles into a dictionary keyed by
 * cell accessibility. Sample draws one tile from a collection in proportion to its frequency.
 * GetTile finds a counterpart for a given type and accessibility: basic tiles are sampled at
 * random, other types need an exact accessibility match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using Random = UnityEngine.Random;

namespace MapGeneration.Tile
{
	[Serializable]
	internal class Tile
	{
		[SerializeField] private TileObject m_tileObject;
		/// <summary>
		/// Frequency is a relative weight: a tile with weight 3 is drawn three times as often as
		/// one with weight 1.
		/// </summary>
		[SerializeField] private int m_frequency;

		public TileObject TileObject => m_tileObject;
		public int Frequency => m_frequency;
	}

	[Serializable]
	public class TileCollection
	{
		[SerializeField] private string m_name;

		public string Name => m_name;
		[SerializeField] private List<Tile> m_tiles = new List<Tile>();

		public TileCollection(string name)
		{
			m_name = name;
		}
	
		internal List<Tile> Tiles => m_tiles;
	
		internal void Add(Tile tile)
		{
			Tiles.Add(tile);
		}

		public TileObject Sample()
		{
			var totalFrequency = Tiles.Sum(tile => tile.Frequency);
			// Example: weights 3 and 1 give a total of 4 and a draw of 0 to 3; draws 0 to 2 pick
			// the first tile, and draw 3 becomes 0 after subtracting 3, which picks the second.
			var randomNumber = Random.Range(0, totalFrequency);

			foreach (var tile in Tiles)
			{
				var frequency = tile.Frequency;

				if (randomNumber < frequency)
				{
					return tile.TileObject;
				}
				
				randomNumber -= frequency;
			}

			// Reached when no weight absorbs the draw, for instance when all weights are zero; an
			// empty list fails here.
			return Tiles[^1].TileObject;
		}
	}

	[CreateAssetMenu(menuName = "MapGeneration/Config/TileConfig")]
	public class TileConfig : SerializedScriptableObject
	{
		[SerializeField] private List<Tile> m_tiles;

		[SerializeField] private TileCollection m_entryTiles;
		[SerializeField] private TileCollection m_exitTiles;
		[SerializeField] private TileCollection m_waypointTiles;
		[SerializeField] private TileCollection m_interestTiles;
		[OdinSerialize] private Dictionary<Grid.CellAccessibility, TileCollection> m_basicTiles;

		public TileCollection EntryTiles => m_entryTiles;

		public TileCollection ExitTiles => m_exitTiles;

		public TileCollection WaypointTiles => m_waypointTiles;

		public TileCollection InterestTiles => m_interestTiles;

		public Dictionary<Grid.CellAccessibility, TileCollection> BasicTiles => m_basicTiles;
		
		[Button]
		public void Build()
		{
			m_entryTiles = new TileCollection("ENTRY");
			m_exitTiles = new TileCollection("EXIT");
			m_waypointTiles = new TileCollection("WAYPOINT");
			m_interestTiles = new TileCollection("POI");
			m_basicTiles = new Dictionary<Grid.CellAccessibility, TileCollection>();
			
			foreach (var tile in m_tiles)
			{
				switch (tile.TileObject.Type)
				{
					case TileType.ENTRY:
					{
						m_entryTiles.Add(tile);
						break;
					}
					case TileType.EXIT:
					{
						m_exitTiles.Add(tile);
						break;
					}
					case TileType.WAYPOINT:
					{
						m_waypointTiles.Add(tile);
						break;
					}
					case TileType.INTEREST:
						m_interestTiles.Add(tile);
						break;
					case TileType.BASIC:
					{
						// Basic tiles whose accessibility has inner edge flags cannot convert and
						// are left out of every collection.
						if (tile.TileObject.Accessibility.ToCellAccessibility(out var accessibility))
						{
							if (!m_basicTiles.TryGetValue(accessibility, out var collection))
							{
								collection = new TileCollection($"BASIC{accessibility}");
								m_basicTiles.Add(accessibility, collection);
							}

							collection.Add(tile);
						}
						break;
					}
				}
			}
		}

		public TileObject GetTile(TileObject sampleTile)
		{
			return GetTile(sampleTile.Type, sampleTile.Accessibility);
		}

		/// <summary>
		/// Unknown types fall through to null; the private overload and the basic dictionary lookup
		/// throw instead when nothing matches.
		/// </summary>
		public TileObject GetTile(TileType tileType, TileAccessibility accessibility)
		{
			switch (tileType)
			{
				case TileType.EXIT:
					return GetTile(accessibility, m_exitTiles);
				case TileType.ENTRY:
					return GetTile(accessibility, m_entryTiles);
				case TileType.INTEREST:
					return GetTile(accessibility, m_interestTiles);
				case TileType.WAYPOINT:
					return GetTile(accessibility, m_waypointTiles);
				case TileType.BASIC:
					// A basic accessibility with no entry throws KeyNotFoundException; a non-basic
					// one converts to null, and a null dictionary key throws
					// ArgumentNullException.
					return m_basicTiles[accessibility.ToCellAccessibility()].Sample();
			}

			return null;
		}

		private TileObject GetTile(TileAccessibility accessibility, TileCollection collection)
		{
			foreach (var tile in collection.Tiles)
			{
				if (tile.TileObject.Accessibility.Equals(accessibility))
				{
					// The first exact match in list order wins, so a non-basic lookup does no
					// random choice.
					return tile.TileObject;
				}
			}

			throw new Exception($"No tile of type {accessibility.ToCellAccessibility()} {collection.Name}");
		}

		private bool NeedBuild()
		{
			return m_entryTiles == null || m_exitTiles == null || m_waypointTiles == null || m_basicTiles == null;
		}
	}
}
