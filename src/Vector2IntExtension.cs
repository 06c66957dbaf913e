/*
 * Lets a Vector2Int be unpacked as var (x, y) = v.
 */
using UnityEngine;

public static class Vector2IntExtension
{
    public static void Deconstruct(this Vector2Int v, out int x, out int y)
    {
        x = v.x;
        y = v.y;
    }
}
