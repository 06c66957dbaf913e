/*
 * Extension methods that draw random items from a list with Unity's Random, either one item or a
 * batch of a requested size.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ListExtension
{
    public static T GetRandom<T>(this IList<T> list)
    {
        // The int overload of Random.Range excludes its upper bound, so index falls in 0 to
        // Count-1; an empty list has no valid index.
        var index = Random.Range(0, list.Count);
        return list[index];
    }
    
    public static List<T> GetRandoms<T>(this IList<T> list, int count)
    {
        var results = new List<T>();
        if (count >= list.Count)
        {
            // indices repeat
            results.AddRange(list);
            // Example: a list of 3 items with count 5 yields all 3 items in order, then 2 random
            // repeats.
            for (var i = 0; i < count - list.Count; i++)
            {
                results.Add(list.GetRandom());
            }
        }
        else
        {
            // random distinct indices
            var indices = new List<int>();
            for (var i = 0; i < count; i++)
            {
                int index;
                // Redraws until the index is unused; count is below Count in this branch, so a
                // free index always exists.
                do
                {
                    index = Random.Range(0, list.Count);
                } while (indices.Contains(index));
                
                indices.Add(index);
            }
            
            results.AddRange(indices.Select(index => list[index]));
        }

        return results;
    }
}
