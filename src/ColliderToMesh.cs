/*
 * Builds a flat mesh from the PolygonCollider2D's points once at Start, and also in edit mode.
 * Each point becomes a vertex at z 0, and Triangulator supplies the triangle indices. The result
 * goes to the MeshFilter on the same object.
 */
using Unity.Jobs;
using UnityEngine;

[RequireComponent(typeof(PolygonCollider2D))]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
public class ColliderToMesh : MonoBehaviour
{
    private PolygonCollider2D pc2;

    // Start is called before the first frame update
    private void Start()
    {
        pc2 = this.gameObject.GetComponent<PolygonCollider2D>();
        int pointCount = pc2.points.Length;

        MeshFilter mf = GetComponent<MeshFilter>();
        Mesh mesh = new Mesh();

        Vector2[] myPoints2 = pc2.points;
        Vector3[] myPoints3 = new Vector3[pointCount];

        for (int i = 0; i < pointCount; i++)
        {
            Vector2 thisPoint = myPoints2[i];
            myPoints3[i] = new Vector3(thisPoint.x, thisPoint.y, 0);
        }

        // The indices refer to myPoints2, which has the same order as myPoints3, so they are valid
        // for the vertices set below.
        var tr = new Triangulator(myPoints2);  //inside or outside is decided by point order
        int[] triangles = tr.Triangulate();

        mesh.vertices = myPoints3;
        mesh.triangles = triangles;

        mf.mesh = mesh;
    }
}
