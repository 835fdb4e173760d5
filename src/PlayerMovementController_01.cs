using UnityEngine;

/// <summary>
/// Drives the player's run: each frame it eases the horizontal velocity toward the running speed in
/// the state's direction (none while idle) and adds gravity, the lighter GravityInJump while a jump
/// is still rising. Flipping the sign of both gravities makes the player fall upward.
/// </summary>
public class PlayerMovementController_01 : MonoBehaviour
{
    public float Speed = 7f;
    public float SpeedAccelerationOnGround = 15f;
    public float SpeedAccelerationInAir = 5f;
    public float Gravity = -30f;
    public float GravityInJump = -18f;

    private CharacterController2D_01 _controller;

    void Awake()
    {
        _controller = GetComponent<CharacterController2D_01>();
    }

    void Update()
    {
        CharacterState2D_01 state = _controller.State;
        Vector2 velocity = _controller.Velocity;

        float targetSpeed = state.IsIdle ? 0f : state.NormalizedHorizontalSpeed * Speed;
        float acceleration = state.Grounded ? SpeedAccelerationOnGround : SpeedAccelerationInAir;
        _controller.SetHorizontalForce(Mathf.Lerp(velocity.x, targetSpeed, Time.deltaTime * acceleration));

        // Rising means moving against gravity, whichever way gravity points.
        bool risingFromJump = state.IsSwipingup && velocity.y * Gravity < 0;
        _controller.SetVerticalForce(velocity.y + (risingFromJump ? GravityInJump : Gravity) * Time.deltaTime);
    }
}
