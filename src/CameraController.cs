/*
 * Moves the camera toward a point blended between the player and the platforms, but only after the
 * no-argument CameraFollowParametrChange has set following on. Awake records the camera's starting
 * offset from that point, and LateUpdate then eases the camera back toward that offset whenever it
 * drifts past a margin, and clamps the view inside the Bounds collider. Coroutines blend the size,
 * offset, smoothing, margin and boundary corners toward new values over several frames. The
 * trigger and checkpoint scripts reach this component on the main camera.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{

    //custom camera on the scene that will move with the player
    //by following him 

    [SerializeField] private GameObject _player_01;

    [SerializeField] private GameObject _platforms;

    [SerializeField] private Vector2 _startSmoothing;

    [SerializeField] private Vector2 _startMargin;

    [SerializeField] private float _speedOfChange;

    [SerializeField] private float _afStartCameraSize;

    [SerializeField] private Vector2 _afStartDistanceFromTarget;

    [SerializeField] private Vector2 _afStartSmoothing;

    [SerializeField] private Vector2 _afStartMargin;



    private Vector2 _margin;

    private Vector2 _smoothing;

    private Vector2 _distanceFromTarget;

    private bool _isFollowing;

    private Vector3 _min;

    private Vector3 _max;

    private Camera _cam;

    private PlayerMovementController_01 _player_01Component;

    private CharacterController2D_01 _characterController2D_01;

    public BoxCollider2D Bounds;

    /// <summary>
    /// Weight of the platforms in the followed point: 0 follows the player only, 1 follows the
    /// platforms only.
    /// </summary>
    [SerializeField][Range(0f, 1f)]
    private float _rationOfDistanceFromPlayer;

    private Vector3 _targetOfFollow;

    private float directionOfCamera;

    private void Awake()
    {

        _isFollowing = false;

        // Bounds is read once here, so later changes to the collider take effect only through
        // updateBoundaryImmediately or updateBoundary.
        _min = Bounds.bounds.min;

        _max = Bounds.bounds.max;

        _cam = GetComponent<Camera>();

        _margin = _startMargin;

        _smoothing = _startSmoothing;

        if (_player_01)
        {
            _characterController2D_01 = _player_01.GetComponent<CharacterController2D_01>();
        }

        // At a ratio of exactly 1 the direction is fixed at 1; otherwise it takes the player's
        // normalized horizontal speed, which scales the x offset so it can flip with the sign of
        // that speed.
        directionOfCamera = (_rationOfDistanceFromPlayer == 1f) ? 1 : _characterController2D_01.State.NormalizedHorizontalSpeed;

        // Weighted blend: with a ratio of 0.25, the target is 75% of the player's position plus
        // 25% of the platforms' position.
        _targetOfFollow = (1 - _rationOfDistanceFromPlayer) * _player_01.transform.position + _rationOfDistanceFromPlayer * _platforms.transform.position;

        // The start offset is stored divided by direction on x (multiplied by it, for values of
        // ±1), so multiplying by direction later brings back the original side.
        _distanceFromTarget = new Vector2((transform.position.x - _targetOfFollow.x) * directionOfCamera, transform.position.y - _targetOfFollow.y);

        float aspectratio = (float)Screen.width / Screen.height;

        // With a multiplier of 1, the portrait branch below and the sizes passed to the coroutines
        // are left unchanged.
        camMultiplier = 1f;

        if (aspectratio < 1)
        {                                                                  
            _cam.orthographicSize *= camMultiplier;
        }

    }

    private float camMultiplier;

    public void LateUpdate()
    {

        float CamX = transform.position.x;

        float CamY = transform.position.y;


        directionOfCamera = (_rationOfDistanceFromPlayer == 1f) ? 1f : _characterController2D_01.State.NormalizedHorizontalSpeed;

        _targetOfFollow = (1 - _rationOfDistanceFromPlayer) * _player_01.transform.position + _rationOfDistanceFromPlayer * _platforms.transform.position;

        if (_isFollowing)
        {

            // Distance from the wanted offset, e.g. camera x 10, target x 4, offset 5, direction
            // 1: |6 - 5| = 1, which moves the camera only if the margin is below 1.
            float x_distance = Mathf.Abs(Mathf.Abs(CamX - _targetOfFollow.x) - _distanceFromTarget.x * directionOfCamera);

            float y_distance = Mathf.Abs(Mathf.Abs(CamY - _targetOfFollow.y) - _distanceFromTarget.y);

            if (x_distance > _margin.x)
            {

                // Lerp's t grows with the error, so a larger drift closes faster; with error 1,
                // smoothing 2 and dt 0.016, t is about 0.03.
                CamX = Mathf.Lerp(CamX, _targetOfFollow.x + _distanceFromTarget.x * directionOfCamera, x_distance * _smoothing.x * Time.deltaTime);
            }

            if (y_distance > _margin.y)
            {

                CamY = Mathf.Lerp(CamY, _targetOfFollow.y + _distanceFromTarget.y, y_distance * _smoothing.y * Time.deltaTime);
            }

            // Half the visible width of an orthographic view; size 5 at 16:9 gives about 8.9, so
            // CamX must stay 8.9 units inside each edge.
            float camHalfWidth = _cam.orthographicSize * _cam.aspect;

            CamX = Mathf.Clamp(CamX, _min.x + camHalfWidth, _max.x - camHalfWidth); //Clamping the x of the cam

            CamY = Mathf.Clamp(CamY, _min.y + _cam.orthographicSize, _max.y - _cam.orthographicSize);//Clamping the y of the cam

            _cam.transform.position = new Vector3(CamX, CamY, transform.position.z);
        }
    }

    public void updateBoundaryImmediately()
    {
        _min = Bounds.bounds.min;

        _max = Bounds.bounds.max;
    }

    public void updateBoundary()
    {
        StartCoroutine(UpdatingBoundaryIE(Bounds.bounds.min, Bounds.bounds.max));
    }

    public void CameraFollowParametrChange(float cameraSize, Vector2 newDistanceFromPlayer, Vector2 newSmoothing, Vector2 newMargin, float speedOfZoom)
    {

        StartCoroutine(CameraFollowParametrChangeIE(cameraSize * camMultiplier, newDistanceFromPlayer, newSmoothing, newMargin, speedOfZoom));    //transition for properties of custom camera      
    }

    public void CameraFollowParametrChange()
    {
        _isFollowing = true;

        StartCoroutine(CameraFollowParametrChangeIE(_afStartCameraSize * camMultiplier, _afStartDistanceFromTarget, _afStartSmoothing, _afStartMargin, _speedOfChange));
    }


    public System.Collections.IEnumerator CameraFollowParametrChangeIE(float cameraSize, Vector2 newDistanceFromTarget, Vector2 newSmoothing, Vector2 newMargin, float speedOfChange)
    {

        // Runs until all four values are within 0.01 of their goals, then snaps them to the goals.
        // Each call starts its own coroutine.
        while (Mathf.Abs(_cam.orthographicSize - cameraSize) >= 0.01 ||
            Vector2.Distance(_distanceFromTarget, newDistanceFromTarget) >= 0.01 ||
            Vector2.Distance(_smoothing, newSmoothing) >= 0.01 ||
            Vector2.Distance(_margin, newMargin) >= 0.01)
        {

            // Each value covers the same fraction of its remaining gap every step, so the change
            // slows as it nears the goal.
            _cam.orthographicSize = Mathf.Lerp(_cam.orthographicSize, cameraSize, speedOfChange * Time.deltaTime);

            _distanceFromTarget = Vector2.Lerp(_distanceFromTarget, newDistanceFromTarget, speedOfChange * Time.deltaTime);

            _smoothing = Vector2.Lerp(_smoothing, newSmoothing, speedOfChange * Time.deltaTime);

            _margin = Vector2.Lerp(_margin, newMargin, speedOfChange * Time.deltaTime);

            yield return new WaitForSeconds(0.001f);

        }

        _cam.orthographicSize = cameraSize;

        _distanceFromTarget = newDistanceFromTarget;

        _smoothing = newSmoothing;

        _margin = newMargin;

    }

    public System.Collections.IEnumerator UpdatingBoundaryIE(Vector3 newMin, Vector3 newMax)
    {
        // Stops once both corners are within 0.01 units and does not snap them to their final
        // values.
        while ((_min - newMin).magnitude >= 0.01 || (_max - newMax).magnitude >= 0.01)
        {

            _min = Vector3.Lerp(_min, newMin, 0.5f * Time.deltaTime);

            _max = Vector3.Lerp(_max, newMax, 0.5f * Time.deltaTime);

            yield return new WaitForSeconds(0.001f);
        }
    }
}
