using UnityEngine;

/// <summary>
/// Logs (0,1,0) through each transform method every frame. Point methods apply position, rotation
/// and scale, Direction methods ignore scale, and Vector methods ignore position.
/// </summary>
public class transformPointTest : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        Vector3 vector = new Vector3(0, 1, 0);

        Debug.Log(transform.InverseTransformPoint(vector));
        Debug.Log(transform.TransformPoint(vector));
        Debug.Log(transform.InverseTransformDirection(vector));
        Debug.Log(transform.TransformDirection(vector));
        Debug.Log(transform.InverseTransformVector(vector));
        Debug.Log(transform.TransformVector(vector));

    }
}
