/*
 * Drives map generation for one grid. GenerateMap clears the grid, runs each configured pass in
 * list order against the shared grid and tile config, then bakes a navigation mesh from physics
 * colliders on the Terrain layer. ReplaceTileConfig swaps every placed tile for its match in
 * another config while keeping its transform.
 */
using System;
using System.Collections.Generic;
using MapGeneration.Grid;
using MapGeneration.Logic;
using MapGeneration.Tile;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using Unity.AI.Navigation;
using UnityEngine;
using UnityEngine.AI;
using Object = UnityEngine.Object;

namespace MapGeneration
{
	public class MapManager : SerializedMonoBehaviour
	{
		[SerializeField] private TileConfig m_tileConfig;
		[SerializeField] private MapGrid m_grid;
		[SerializeField, HideInInspector] private GameObject m_outerLayer;

		public TileConfig TileConfig
		{
			get => m_tileConfig;
			set => m_tileConfig = value;
		}
	
		public MapGrid Grid
		{
			get => m_grid;
			set => m_grid = value;
		}

		[OdinSerialize]
		private List<BaseMapPass> m_mapPasses = new List<BaseMapPass>();

		public List<BaseMapPass> MapPasses
		{
			get => m_mapPasses;
			set => m_mapPasses = value;
		}

		/// <summary>
		/// Unity calls Reset when the component is added or reset in the editor, so the grid
		/// defaults to the one on the same object.
		/// </summary>
		private void Reset()
		{
			m_grid = GetComponent<MapGrid>();
		}

		[Button]
		public void GenerateMap()
		{
			// Clearing first means passes always start from an empty grid, so each generation
			// replaces the previous one.
			CleanMap();
		
			if (m_mapPasses != null)
			{
				foreach (var pass in m_mapPasses)
				{
					// Null entries, such as empty list slots, are skipped rather than stopping
					// generation.
					if (pass != null)
					{
						pass.Run(m_grid, m_tileConfig);
					}
				}
			}
			
			GenerateNavMesh();
		}

		private void GenerateNavMesh()
		{
			var surface = GetComponent<NavMeshSurface>();
			// Adds a NavMeshSurface on first use, so the component need not be set up by hand.
			if (surface == null)
			{
				surface = gameObject.AddComponent<NavMeshSurface>();
			}

			surface.useGeometry = NavMeshCollectGeometry.PhysicsColliders;
			surface.layerMask = LayerMask.GetMask("Terrain");
			// Baking runs after all passes so the mesh reflects the final tiles.
			surface.BuildNavMesh();
		}

		[Button]
		public void CleanMap()
		{
			m_grid.CleanVertices();
			m_grid.CleanCells();
		}
	
		[Button]
		public void ReplaceTileConfig(TileConfig config)
		{
			Action<Object> destroy;
			Func<Object, Transform, Object> instantiate;

			// Destroy is deferred and not allowed outside play mode, so the editor path uses
			// DestroyImmediate; both paths use Instantiate.
			if (Application.isPlaying)
			{
				destroy = Destroy;
				instantiate = Instantiate;
			}
			else
			{
				destroy = DestroyImmediate;
				instantiate = Instantiate;
			}
	
			var tiles = m_grid.GetComponentsInChildren<TileObject>();
			foreach (var tile in tiles)
			{
				// A replacement is looked up by the old tile's type and accessibility; tiles with
				// no match are left in place. GetTile throws where the set has no match.
				TileObject newTile;
				try
				{
					newTile = config.GetTile(tile);
				}
				catch (Exception)
				{
					newTile = null;
				}

				if (newTile == null)
				{
					Debug.LogError($"Can't replace tile: {tile.name}");
					continue;
				}

				var newTileObj = (TileObject)instantiate(newTile, m_grid.transform);
				var oldTransform = tile.transform;
				var newTransform = newTileObj.transform;

				// Copying world position, rotation and scale puts the replacement exactly where
				// the old tile stood.
				newTransform.position = oldTransform.position;
				newTransform.rotation = oldTransform.rotation;
				newTransform.localScale = oldTransform.localScale;
				
				destroy(tile.gameObject);
			}

			// The new config is stored even when some tiles could not be replaced.
			m_tileConfig = config;
		}
	}
}
