/*
 * Start makes one "SubLevelN" parent under platformsParent for each PlatformData, fills it with
 * LoadPlatform, and then moves it to selectedPlatformsPosition[i], which must be at least as long.
 * LoadPlatform creates one platform or cloud prefab per polygon group. It names, places and
 * parents each one, and gives it a collider path and a matching triangulated mesh built from the
 * same points.
 */
using System.Collections.Generic;
using UnityEngine;

public class loadLeveOnscene : MonoBehaviour
{
    private List<GameObject> platforms;

    private List<List<Vector2>> points;

    private PolygonCollider2D PlatformComponent;

    public GameObject PlatformPrefab;

    public GameObject CloudPrefab;

    private MeshFilter mf;

    private List<Vector2> subListPoint;

    public Transform platformsParent;

    private Transform[] _subParents;

    public PlatformData[] selectedPlatforms;

    public Vector2[] selectedPlatformsPosition;

    // Start is called before the first frame update
    void Start()
    {
        _subParents = new Transform[selectedPlatforms.Length];

        for (int i = 0; i < selectedPlatforms.Length; i++)
        {
            _subParents[i] = new GameObject().transform;

            _subParents[i].name = "SubLevel" + i;

            _subParents[i].SetParent(platformsParent);

            LoadPlatform(selectedPlatforms[i], _subParents[i]);

            // Children were parented keeping their world positions, so moving the parent now
            // shifts them all. For example, with parentPosition (2,0) and a child at (5,1), the
            // local offset is (3,1); after the parent moves to (10,0), the child is at (13,1).
            _subParents[i].position = new Vector3(selectedPlatformsPosition[i].x, selectedPlatformsPosition[i].y, 0);
        }
    }

    public void LoadPlatform(PlatformData selectedPlatform, Transform subParent)
    {
        platforms = new List<GameObject>();

        List<pointsGroup> platformGroup = selectedPlatform.polygon2DPOintsGroups;

        points = new List<List<Vector2>>();

        for (int k = 0; k < platformGroup.Count; k++)
        {
            points.Add(platformGroup[k].pointsGroupList);

            // An empty isCloud array makes every group a plain platform; otherwise it needs an
            // entry for every group.
            if (selectedPlatform.isCloud.Length == 0)
            {
                platforms.Add(Instantiate(PlatformPrefab));
            }
            else
            {

                if (!selectedPlatform.isCloud[k])
                {
                    platforms.Add(Instantiate(PlatformPrefab));
                }
                else
                {
                    platforms.Add(Instantiate(CloudPrefab));
                }
            }

            // Set on every pass so children are parented relative to parentPosition; Start later
            // overwrites it.
            subParent.position = selectedPlatform.parentPosition;

            if (selectedPlatform.ChildsNames.Length == 0)
            {
                platforms[k].name = "platform" + k.ToString();
            }
            else
            {
                platforms[k].name = selectedPlatform.ChildsNames[k];

                Debug.Log(selectedPlatform.ChildsNames[k]);
            }

            // With no stored positions, each child keeps the prefab's own position.
            if (selectedPlatform.Childspositions.Length != 0)
            {
                platforms[k].transform.position = selectedPlatform.Childspositions[k];
            }

            // SetParent keeps the world position by default, so the child's local offset becomes
            // its position minus parentPosition.
            platforms[k].transform.SetParent(subParent);

            PlatformComponent = platforms[k].GetComponent<PolygonCollider2D>();

            mf = platforms[k].GetComponent<MeshFilter>();

            subListPoint = points[k];

            // Replaces only path 0 of the prefab's collider, with the same points that the mesh
            // uses.
            PlatformComponent.SetPath(0, subListPoint.ToArray());

            Mesh mesh = new Mesh();

            Vector3[] myPoints3 = new Vector3[subListPoint.Count];

            for (int j = 0; j < subListPoint.Count; j++)
            {
                Vector2 thisPoint = subListPoint[j];
                myPoints3[j] = new Vector3(thisPoint.x, thisPoint.y, 0);
            }

            // The triangle indices follow the list order, which is the order of myPoints3.
            var tr = new Triangulator(subListPoint.ToArray());  //inside or outside is decided by point order
            int[] triangles = tr.Triangulate();

            mesh.vertices = myPoints3;
            mesh.triangles = triangles;

            mf.mesh = mesh;
        }

        subListPoint = new List<Vector2>();
    }
}
