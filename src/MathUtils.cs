/*
 * Judges a polygon's winding by a majority vote over the turn at each vertex.
 */
using UnityEngine;
using System.Collections.Generic;

public class MathUtils
{
    public MathUtils() { }

    public static int CalculateDirection(List<Vector2> points, bool isYAxixToDown = false)
    {
        int dir = 0;
        int y = isYAxixToDown ? -1 : 1;
        if (points == null || points.Count < 3) { return 0; }

        int count = points.Count;
        double isClockWise;
        int next;
        int nextNext;

        for (int i = 0; i < count; ++i)
        {
            next = (i + 1) % count;
            nextNext = (i + 2) % count;
            // Cross product of consecutive edges, y flipped when isYAxixToDown; e.g. the square
            // (0,0),(1,0),(1,1),(0,1) gives +1 at all four turns, so dir is 4 and -1 is returned.
            isClockWise = (points[next].x - points[i].x) * (points[nextNext].y * y - points[next].y * y);
            isClockWise -= (points[next].y * y - points[i].y * y) * (points[nextNext].x - points[next].x);

            if (isClockWise < 0) { --dir; }
            if (isClockWise > 0) { ++dir; }
        }

        // Null, fewer than three points or a tie between turns all return 0.
        if (dir > 0) { return -1; }
        if (dir < 0) { return 1; }
        return 0;
    }
}
