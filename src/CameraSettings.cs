/*
 * Makes the camera track the player's x and y each frame while its orthographic size is below 7.
 * ChangeSize sets the size and puts the camera back at its Start position when the size is above
 * 7. A size of exactly 7 neither tracks nor resets.
 */
using UnityEngine;

public class CameraSettings : MonoBehaviour
{
    private Camera mainCamera;

    public GameObject Player;

    private Vector3 BasePosition;

    // Start is called before the first frame update
    void Start()
    {
        mainCamera = GetComponent<Camera>();

        BasePosition = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (mainCamera.orthographicSize < 7f)
        {
            mainCamera.transform.position = new Vector3(Player.transform.position.x, Player.transform.position.y, mainCamera.transform.position.z);
        }
    }

    public void ChangeSize(float size)
    {
        mainCamera.orthographicSize = size;
        if (size > 7f)
        {
            transform.position = BasePosition;

        }
    }

}
