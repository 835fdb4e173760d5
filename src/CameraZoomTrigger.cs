using UnityEngine;

public class CameraZoomTrigger : MonoBehaviour
{

    //on Trigger enter with an object named Player this script will call custom camera to change properties

    public float cameraSize;

    public Vector2 newDistanceFromPlayer;

    public Vector2 newSmoothing;

    public Vector2 newMargin;

    public float speedOfZoom;

    private CameraController _cameraController;

    private void Start()
    {
        _cameraController = Camera.main.GetComponent<CameraController>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // The match is on the exact GameObject name, not the tag. Camera.main must carry a
        // CameraController by the time Start runs.
        if (other.name == "Player")
        {
            _cameraController.CameraFollowParametrChange(cameraSize, newDistanceFromPlayer, newSmoothing, newMargin, speedOfZoom);
        }
    }
}
