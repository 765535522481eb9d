/*
 * Forwards a segment between two points to Debug.DrawLine.
 */
using UnityEngine;

public static class Draw
{
    public static void DrawLine(Vector3 from, Vector3 to)
    {
        Debug.DrawLine(from, to);
    }
}
