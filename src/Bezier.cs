using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A line to follow (prefab "prefab/Line{n}"): the points of its curve, in order.
/// </summary>
public class Bezier : MonoBehaviour
{
    public List<Vector3> bezierPoint = new List<Vector3>();

    /// <summary>
    /// Yields the points once, first to last.
    /// </summary>
    public IEnumerator<Vector3> GetPathsEnumerator()
    {
        foreach (Vector3 point in bezierPoint)
        {
            yield return point;
        }
    }
}
