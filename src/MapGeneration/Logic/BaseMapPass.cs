/*
 * Base type for map generation passes stored as assets; Run only logs the pass name, so overrides
 * call it before their own work.
 */
using MapGeneration.Grid;
using MapGeneration.Tile;
using UnityEngine;

namespace MapGeneration.Logic
{
    public abstract class BaseMapPass : ScriptableObject, IMapPass
    {
        public virtual void Run(MapGrid grid, TileConfig tiles)
        {
            Debug.Log("START " + name);
        }

    }
}
