/*
 * Swaps the main camera controller's bounds for NewBoundary when the player enters, then has it
 * recompute its limits.
 */
using UnityEngine;

public class TriggerForChangeBoundry : MonoBehaviour
{
    public BoxCollider2D NewBoundary;
    CameraController _cameraController;

    void Start()
    {
        // The camera controller is looked up once at start.
        _cameraController = Camera.main.GetComponent<CameraController>();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name == "Player")
        {
            _cameraController.Bounds = NewBoundary;
            _cameraController.updateBoundary();
        }
    }
}
