/*
 * Contract for estimating an integer cost between two grid positions.
 */
using UnityEngine;

namespace MapGeneration.Logic
{
    public interface IAStarHeuristic
    {
        int Estimate(AStarPathFinder finder, Vector2Int a, Vector2Int b);
    }
}
