using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Extension helpers on engine types.
/// </summary>
public static class ExtentionMethod
{
    /// <summary>
    /// The direct children of t, in sibling order.
    /// </summary>
    public static List<Transform> GetChildCollection(this Transform t)
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < t.childCount; i++)
        {
            children.Add(t.GetChild(i));
        }
        return children;
    }
}
