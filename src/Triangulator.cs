/*
 * Splits a simple polygon, given as ordered 2D points, into triangles by ear clipping. It returns
 * a flat index array with three point indices per triangle. Triangulate fixes the winding with
 * Area, then repeatedly walks the remaining vertex ring and asks Snip whether a corner is an ear.
 * Snip uses InsideTriangle for its point test.
 */
using UnityEngine;
using System.Collections.Generic;

public class Triangulator
{
    private List<Vector2> m_points = new List<Vector2>();

    public Triangulator(Vector2[] points)
    {
        m_points = new List<Vector2>(points);
    }
    public int[] Triangulate()
    {
        List<int> indices = new List<int>();

        int n = m_points.Count;
        // Fewer than three points give an empty array.
        if (n < 3)
            return indices.ToArray();

        int[] V = new int[n];
        // A positive signed area means counter-clockwise order. Otherwise the order is reversed,
        // so clipping always walks a counter-clockwise ring.
        if (Area() > 0)
        {
            for (int i = 0; i < n; i++)
                V[i] = i;
        }
        else
        {
            for (int i = 0; i < n; i++)
                V[i] = (n - 1) - i;
        }

        int nv = n;

        // Loop guard: if 2*nv corners are tried without clipping an ear, the polygon is treated as
        // degenerate and the triangles found so far are returned.
        int count = 2 * nv;
        int m = 0;
        for (int v = nv - 1; nv > 2; )
        {
            if ((count--) <= 0)
                return indices.ToArray();

            // u, v and w are consecutive positions in the remaining ring, wrapping to 0. Each pass
            // moves the window forward one step.
            int u = v; if (nv <= u) u = 0;
            v = u + 1; if (nv <= v) v = 0;
            int w = v + 1; if (nv <= w) w = 0;

            if (Snip(u, v, w, nv, V))
            {
                int a, b, c, s, t;
                a = V[u]; b = V[v]; c = V[w];
                indices.Add(a);
                indices.Add(b);
                indices.Add(c);
                m++;
                // Removing the ear's middle vertex shifts the later entries down one slot.
                for (s = v, t = v + 1; t < nv; s++, t++)
                    V[s] = V[t]; 
                nv--;
                count = 2 * nv;
            }
        }
        // Reversing the whole list also flips the vertex order inside each triangle.
        indices.Reverse();

        return indices.ToArray();
    }

    private float Area()
    {
        int n = m_points.Count;
        float A = 0.0f;
        for (int p = n - 1, q = 0; q < n; p = q++)
        {
            Vector2 pval = m_points[p];
            Vector2 qval = m_points[q];
            // Shoelace sum, pairing the last point with the first. For the square
            // (0,0),(1,0),(1,1),(0,1) the terms are 0,0,1,1, giving an area of 1.
            A += pval.x * qval.y - qval.x * pval.y;
        }
        return (A * 0.5f);
    }

    private bool Snip(int u, int v, int w, int n, int[] V)
    {
        int p;
        Vector2 A = m_points[V[u]];
        Vector2 B = m_points[V[v]];
        Vector2 C = m_points[V[w]];
        // A corner whose cross product is below Mathf.Epsilon is reflex or collinear, so it is not
        // an ear.
        if (Mathf.Epsilon > (((B.x - A.x) * (C.y - A.y)) - ((B.y - A.y) * (C.x - A.x))))
            return false;
        // The corner is also rejected if any other remaining vertex lies in its triangle.
        for (p = 0; p < n; p++)
        {
            if ((p == u) || (p == v) || (p == w))
                continue;
            Vector2 P = m_points[V[p]];
            if (InsideTriangle(A, B, C, P))
                return false;
        }
        return true;
    }

    private bool InsideTriangle(Vector2 A, Vector2 B, Vector2 C, Vector2 P)
    {
        float ax, ay, bx, by, cx, cy, apx, apy, bpx, bpy, cpx, cpy;
        float cCROSSap, bCROSScp, aCROSSbp;

        ax = C.x - B.x; ay = C.y - B.y;
        bx = A.x - C.x; by = A.y - C.y;
        cx = B.x - A.x; cy = B.y - A.y;
        apx = P.x - A.x; apy = P.y - A.y;
        bpx = P.x - B.x; bpy = P.y - B.y;
        cpx = P.x - C.x; cpy = P.y - C.y;

        aCROSSbp = ax * bpy - ay * bpx;
        cCROSSap = cx * apy - cy * apx;
        bCROSScp = bx * cpy - by * cpx;

        // P counts as inside, including on an edge, when it lies left of or on all three edges of
        // the counter-clockwise triangle.
        return ((aCROSSbp >= 0.0f) && (bCROSScp >= 0.0f) && (cCROSSap >= 0.0f));
    }
}
