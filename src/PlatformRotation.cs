using UnityEngine;

public class PlatformRotation : MonoBehaviour
{
    private Quaternion baseRotation;

    private float rotationSpeed = 55f;

    // Start is called before the first frame update
    void Start()
    {
        baseRotation = transform.rotation;
    }
    // Update is called once per frame
    void Update()
    {

        float diff = Quaternion.Angle(baseRotation, transform.rotation);

        // Quaternion.Angle is unsigned, so the rotation swings both ways. It reverses whenever it
        // passes 50 degrees from the start.
        if (diff > 50f)
        {
            rotationSpeed *= -1;
        }

        transform.Rotate(Vector3.forward * rotationSpeed * Time.deltaTime);

    }
}
