/*
 * Static helpers for 2D and 3D vectors: unit diagonal directions, grid adjacency, the direction
 * between two points, debug strings and centroids.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using ZalvoRo;

public class VectorUtils
{

    /// <summary>
    /// Each diagonal is normalized, so its components are about ±0.7071.
    /// </summary>
    public static Vector2 RightUp = new Vector2(1f,1f).normalized;
    public static Vector2 RightDown = new Vector2(1f, -1f).normalized;
    public static Vector2 LeftUp = new Vector2(-1f, 1f).normalized;
    public static Vector2 LeftDown = new Vector2(-1f,-1f).normalized;
    
    public VectorUtils()
    {

    }

    public static bool IsAdjoining(Vector2 vec, Vector2 vec2)
    {
        // Exact float equality with 1, so on integer coordinates only orthogonal neighbours match;
        // a diagonal neighbour is √2 away.
        return Vector2.Distance(vec, vec2) == 1;
    }

    public static Vector2 GetDirectionNormalized(Vector2 self, Vector2 position)
    {
        Vector2 target = position - self;
        // Normalize sets a vector too short to normalize to zero, so two equal points give
        // Vector2.zero.
        target.Normalize();
        return target;
    }

    public static string VectorsToString(List<Vector3> vectorList)
    {
        StringBuilder builder = new StringBuilder(string.Empty);
        foreach (Vector3 vector in vectorList)
        {
            builder.Append(vector.ToString());
            // Every entry, the last one included, is followed by " | "; an empty list gives an
            // empty string.
            builder.Append(" | ");
        }
        return builder.ToString();
    }
    
    public static string VectorsToString(List<Vector2> vectorList)
    {
        StringBuilder builder = new StringBuilder(string.Empty);
        foreach (Vector2 vector in vectorList)
        {
            builder.Append(vector.ToString());
            builder.Append(" | ");
        }
        return builder.ToString();
    }

    public static Vector2 GetMidPoint(List<Grid> list)
    {
        Vector2 midPoint = Vector2.zero;
        float xSum = 0;
        float ySum = 0;

        for(int i = 0 ; i < list.Count ; i++)
        {
            xSum += list[i].gridPosition.x;
            ySum += list[i].gridPosition.y;
        }

        // Plain average of grid positions, e.g. (0,0), (2,0), (1,3) give (1,1); an empty list
        // divides zero by zero and gives NaN.
        midPoint.x = xSum / list.Count;
        midPoint.y = ySum / list.Count;
        return midPoint;
    }

    public static Vector3 GetMidPoint(List<Vector3> list)
    {
        Vector3 midPoint = Vector3.zero;
        float xSum = 0;
        float ySum = 0;
        float zSum = 0;

        for (int i = 0; i < list.Count; i++)
        {
            xSum += list[i].x;
            ySum += list[i].y;
            zSum += list[i].z;
        }

        midPoint.x = xSum / list.Count;
        midPoint.y = ySum / list.Count;
        midPoint.z = zSum / list.Count;
        return midPoint;
    }
}
