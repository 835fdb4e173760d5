using UnityEngine;

/// <summary>
/// Owns the player's CharacterPhysics2D_01 and moves the player by its velocity each frame through
/// the collision steps. The moves the input calls (jump, turn, dash, drop) change the velocity and
/// the state and report whether they happened.
/// </summary>
public class CharacterController2D_01 : MonoBehaviour
{
    public CharacterPhysics2D_01 CharacterPhysics2D = new CharacterPhysics2D_01 { maxVelocity = new Vector2(30f, 30f) };

    [SerializeField] CharacterState2D_01 _state = new CharacterState2D_01();
    public CharacterState2D_01 State { get { return _state; } }

    public float JumpMagnitude = 11f;
    public float DoubleJumpMagnitude = 9f;
    public float DashSpeed = 24f;
    public float DashTime = 0.2f;
    public float SwipeDownSpeed = 20f;

    /// <summary>Set by the tap that starts the level; the next step starts the run.</summary>
    public bool JustTapToStart;

    /// <summary>While false the controller does not move the player (PlayerVFX's trips).</summary>
    public bool Enabled { get; set; } = true;

    public InputManager.MoveType LastMove { get; private set; }

    public Vector2 Velocity { get { return _velocity; } }

    private Vector2 _velocity;
    private Transform _transform;
    private CharacterSFXEmitter _sfx;
    private PlayerMovementController_01 _movement;
    private float _startDirection;
    private Vector3 _startScale;
    private float _startJumpMagnitude, _startDoubleJumpMagnitude, _startGravity, _startGravityInJump;
    private float _dashTimeLeft;
    private bool _inverseRayOrigins;
    private bool _stepsPlaying, _sliding;

    void Awake()
    {
        _transform = transform;
        _sfx = GetComponent<CharacterSFXEmitter>();
        _movement = GetComponent<PlayerMovementController_01>();
        _startDirection = Mathf.Sign(_transform.localScale.x);
        _startScale = _transform.localScale;
        _startJumpMagnitude = JumpMagnitude;
        _startDoubleJumpMagnitude = DoubleJumpMagnitude;
        _startGravity = _movement.Gravity;
        _startGravityInJump = _movement.GravityInJump;
        _state.SetNormalizedHorizontalSpeed(_startDirection);

        CharacterPhysics2D_01 physics = CharacterPhysics2D;
        physics._transform = _transform;
        physics._boxCollider = GetComponent<BoxCollider2D>();
        physics.State = _state;
        if (physics.Level == null)
        {
            GameObject level = GameObject.Find("Level");
            physics.Level = level.transform;
        }
        physics.AllMask = LayerMask.GetMask("Platform", "edge", "Cloud");
        physics.PlatformMask = LayerMask.GetMask("Platform");
        physics.EdgeMask = LayerMask.GetMask("edge");
        physics.PlatformAndEdgeMask = LayerMask.GetMask("Platform", "edge");
    }

    void Start()
    {
        // Start, not Awake: platforms built by other scripts' Start are in the Level by now.
        CharacterPhysics2D.Initialization();
        CharacterPhysics2D.CalculateRayOriginsInCollider();
    }

    void LateUpdate()
    {
        if (!Enabled || Time.deltaTime <= 0f)
            return;
        if (JustTapToStart)
        {
            JustTapToStart = false;
            _state.StartRun_UpdateStates();
        }
        if (_state.Dashing)
        {
            _dashTimeLeft -= Time.deltaTime;
            if (_dashTimeLeft > 0f)
            {
                _velocity = new Vector2(_state.NormalizedHorizontalSpeed * DashSpeed, 0f);
            }
            else
            {
                _state.StopDashing_UpdateStates();
                if (!_state.Grounded)
                    _state.OnTheAirAfterDash_UpdateStates();
            }
        }
        Move(_velocity * Time.deltaTime);
    }

    /// <summary>
    /// One step, in the order the physics steps' comments give: platform carry, push-out, slopes,
    /// horizontal and vertical clipping, edge and fall checks, the move itself, placement
    /// corrections, then the platform anchors and ghosts for the next frame.
    /// </summary>
    private void Move(Vector2 deltaMovement)
    {
        CharacterPhysics2D_01 physics = CharacterPhysics2D;
        bool wasGrounded = _state.Grounded;
        bool wasSlidingFromEdge = _state.IsSlidingFromEdge;
        _state.NewFrame_UpdateStates();
        if (_state.InverseGravity != _inverseRayOrigins)
        {
            _inverseRayOrigins = _state.InverseGravity;
            if (_inverseRayOrigins)
                physics.CalculateRayOriginsInColliderForInverseGravity();
            else
                physics.CalculateRayOriginsInCollider();
        }

        physics.HandlePlatforms(deltaMovement, _state.NormalizedHorizontalSpeed);
        physics.CalculateRayOrigins();
        physics.CheckIfSomethingIsInsidAban(ref deltaMovement);

        // The slope steps cast straight down, so they serve normal gravity only.
        if (wasGrounded && !_state.InverseGravity && !_state.Dashing && !_state.IsswipingDown)
        {
            if (deltaMovement.y < 0)
                physics.DescendSlope(ref deltaMovement);
            physics.RollingOnSlopeWhenYouWantToGoUp(ref deltaMovement);
        }

        if (deltaMovement.x != 0)
            physics.ForwardHorizontalCollision(ref deltaMovement);
        // A dash moves level; its ground must not end it, so a dash without vertical move skips this.
        if (deltaMovement.y != 0 || !_state.Dashing)
            physics.ForwardVerticalCollision(ref deltaMovement);
        if (wasSlidingFromEdge)
            _state.SlidingFromEdgeEnded_UpdateStates();

        if (_state.IsClimbingFromEdge)
            physics.HandleEdgeIsNotFronted(ref deltaMovement);
        physics.ChechForFall();

        _transform.Translate(deltaMovement, Space.World);

        // The corrections are written for normal gravity; a drop through a platform must stay in it.
        if (!_state.InverseGravity && !_state.IsswipingDown)
        {
            physics.CalculateRayOrigins();
            // A slope under the limit is ground, not a wall in front: at its top the trailing rays
            // meet its rising side, and a push back there would hold the run for good.
            if (physics.CollisionSlopeAngle == 0 || physics.CollisionSlopeAngle > physics.SlopeLimitAngle)
                physics.CorrectHorizontalPlacement(deltaMovement);
            if (deltaMovement.y <= 0)
            {
                physics.CalculateRayOrigins();
                physics.VerticalDownwardCollider();
            }
        }
        physics.CalculateRayOrigins();
        physics.FinalCheckForNotInSthFromLatFram(_state.InverseGravity);

        physics.SetStandingOnAndSideForwardCollidedObjects();
        physics.UpdatePlatformsPositions();

        _velocity = deltaMovement / Time.deltaTime;
        Vector2 max = physics.maxVelocity;
        _velocity.x = Mathf.Clamp(_velocity.x, -max.x, max.x);
        _velocity.y = Mathf.Clamp(_velocity.y, -max.y, max.y);
        // Lifts made by a slope or an edge place the character; they do not throw it upward.
        if (_state.IsMovingUpSlope || _state.IsClimbingFromEdge || _state.IsSlidingFromEdge)
            _velocity.y = 0;
        if (_state.IsSwipingup && _velocity.y * UpSign <= 0)
            _state.ReachedJumpTop_UpdateStates();

        UpdateSounds(wasGrounded);
    }

    private float UpSign { get { return _state.InverseGravity ? -1f : 1f; } }

    private void UpdateSounds(bool wasGrounded)
    {
        if (!wasGrounded && _state.Grounded)
            PlaySFX("Landing");
        bool running = _state.Grounded && !_state.IsIdle && !_state.Dashing && _state.NormalizedHorizontalSpeed != 0;
        if (running != _stepsPlaying)
        {
            _stepsPlaying = running;
            if (running)
                PlaySFX("Steps");
            else
                _sfx.StopSFX("Steps");
        }
        bool sliding = _state.IsRollingWhenGoUpSople ||
            (_state.IsMovingDownSlope && CharacterPhysics2D.CollisionSlopeAngle > CharacterPhysics2D.SlopeLimitAngleForDescendSlop);
        if (sliding && !_sliding)
            PlaySFX("Slide");
        _sliding = sliding;
    }

    private void PlaySFX(string sound)
    {
        _sfx.EmitSFX(sound);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        other.gameObject.SendMessage("ControllerEnter2D", this, SendMessageOptions.DontRequireReceiver);
    }

    #region Forces
    public void SetHorizontalForce(float x)
    {
        _velocity.x = x;
    }

    public void SetVerticalForce(float y)
    {
        _velocity.y = y;
    }
    #endregion

    #region Moves
    private bool MayMove { get { return Enabled && !_state.DeadOrReachedExit; } }

    /// <summary>On the ground a jump; in the air the one double jump; otherwise nothing.</summary>
    public bool Jump()
    {
        if (!MayMove)
            return false;
        if (_state.Grounded)
        {
            _velocity.y = JumpMagnitude;
            _state.Jump_UpdateStates();
            LastMove = InputManager.MoveType.Jump;
            PlaySFX("Jump");
            return true;
        }
        if (!_state.IsDoubleJumpDone)
        {
            _velocity.y = DoubleJumpMagnitude;
            _state.DoubleJump_UpdateStates();
            LastMove = InputManager.MoveType.DoubleJump;
            PlaySFX("DoubleJump");
            return true;
        }
        return false;
    }

    /// <summary>Drops through the platform stood on, or hastens the landing in the air.</summary>
    public bool SwipeDown()
    {
        if (!MayMove || _state.IsswipingDown)
            return false;
        // In the air nothing is dropped through, not even the platform the jump left.
        if (!_state.Grounded)
            CharacterPhysics2D.ForgetStandingOnBeforSwipeDown();
        _velocity.y = -SwipeDownSpeed * UpSign;
        _state.SwipeDown_UpdateStates();
        LastMove = InputManager.MoveType.Drop;
        PlaySFX("SwipeDown");
        return true;
    }

    public bool ChangeDirectionOrDashToLeft()
    {
        return TurnOrDash(-1f);
    }

    public bool ChangeDirectionOrDashToRight()
    {
        return TurnOrDash(1f);
    }

    public bool DashOrChangeDirectionToLeft()
    {
        return TurnOrDash(-1f, true);
    }

    public bool DashOrChangeDirectionToRight()
    {
        return TurnOrDash(1f, true);
    }

    /// <summary>
    /// A swipe against the running direction turns the character; one along it dashes, once until
    /// the character is back on the ground or the dash ended there. With dash set (the dash gesture)
    /// it dashes in its direction, turning first when that is against the run.
    /// </summary>
    private bool TurnOrDash(float direction, bool dash = false)
    {
        if (!MayMove)
            return false;
        if (_state.NormalizedHorizontalSpeed != direction)
        {
            _state.ChangeDirection_UpdateStates(direction);
            Vector3 scale = _transform.localScale;
            _transform.localScale = new Vector3(Mathf.Abs(scale.x) * direction, scale.y, scale.z);
            LastMove = InputManager.MoveType.ChangeDirection;
            if (!dash || _state.OnTheAirAfterDash)
                return true;
        }
        if (_state.Dashing || _state.OnTheAirAfterDash)
            return false;
        _state.Dash_UpdateStates();
        _dashTimeLeft = DashTime;
        _velocity = new Vector2(direction * DashSpeed, 0f);
        LastMove = InputManager.MoveType.Dash;
        PlaySFX("Dash");
        return true;
    }
    #endregion

    /// <summary>
    /// Velocity, state and platform contacts back to the start of a run, with the gravity, jumps and
    /// scale the run started with (a gravity field flips them, a grab zeroes the gravity).
    /// </summary>
    public void HardReset()
    {
        JumpMagnitude = _startJumpMagnitude;
        DoubleJumpMagnitude = _startDoubleJumpMagnitude;
        _movement.Gravity = _startGravity;
        _movement.GravityInJump = _startGravityInJump;
        _transform.localScale = _startScale;
        _velocity = Vector2.zero;
        _dashTimeLeft = 0f;
        LastMove = InputManager.MoveType.None;
        _state.Reset_UpdateStates(_startDirection);
        CharacterPhysics2D.ResetCollidinPlatforms();
        // Platforms went on moving while the controller was off; that is no push for the next step.
        CharacterPhysics2D.UpdatePlatformsPositions();
    }
}
