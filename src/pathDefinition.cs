/*
 * Yields the Points transforms back and forth without end: 4 points give 0,1,2,3,2,1,0,1,… and one
 * point gives that point forever. A null or empty array ends the sequence at once. Null entries
 * are yielded as they are. OnDrawGizmos draws the path as lines between consecutive non-null
 * points.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class pathDefinition : MonoBehaviour
{
    public Transform[] Points;

    public IEnumerator<Transform> GetPathsEnumerator()
    {
        if (Points == null || Points.Length < 1)
        {
            yield break;
        }

        int direction = 1;

        int index = 0;

        while (true)
        {
            yield return Points[index];

            // With one point the index never moves, so the same point repeats.
            if (Points.Length == 1)
            {
                continue;
            }

            // Direction flips only at the ends, so each end point is yielded once per turn and not
            // twice.
            if (index <= 0)
            {
                direction = 1;
            }
            else if (index >= Points.Length - 1)
            {
                direction = -1;
            }

            index = index + direction;
        }
    }

    public void OnDrawGizmos()
    {
        if (Points == null || Points.Length < 2)
        {
            return;
        }


        // Nulls are dropped before drawing, so the points on each side of a gap are joined
        // directly.
        List<Transform> points = Points.Where(t => t != null).ToList();

        if (points.Count < 2)
        {
            return;
        }

        for (int i = 1; i < points.Count; i++)
        {
            Gizmos.DrawLine(points[i - 1].position, points[i].position);
        }
    }
}
