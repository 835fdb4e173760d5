using UnityEngine;

/// <summary>
/// The player's movement state. CharacterPhysics2D_01 and CharacterController2D_01 change it only
/// through the *_UpdateStates transitions: each sets the flags its name says and clears the ones it
/// rules out. NormalizedHorizontalSpeed is the running direction, 1 right and -1 left (0 only when
/// something, such as GrabbablePlatform, holds the player).
/// </summary>
[System.Serializable]
public class CharacterState2D_01
{
    [SerializeField] float _normalizedHorizontalSpeed = 1f;

    public float NormalizedHorizontalSpeed { get { return _normalizedHorizontalSpeed; } }

    // Contacts found this frame; NewFrame_UpdateStates clears them before the collision steps.
    public bool IsCollidingBelow { get; private set; }
    public bool IsCollidingAbove { get; private set; }
    public bool IsMovingUpSlope { get; private set; }
    public bool IsMovingDownSlope { get; private set; }
    public bool IsRollingWhenGoUpSople { get; private set; }
    public bool MayIdle { get; private set; }

    // States that last over frames.
    public bool Grounded { get; private set; } = true;
    public bool IsIdle { get; private set; }
    public bool Dashing { get; private set; }
    public bool OnTheAirAfterDash { get; private set; }
    public bool Fallingstarted { get; private set; }
    public bool IsFalling { get; private set; }
    public bool IsSwipingup { get; private set; }
    public bool IsDoubleJumpDone { get; private set; }
    public bool IsswipingDown { get; private set; }
    public bool IsClimbingFromEdge { get; private set; }
    public bool IsSlidingFromEdge { get; private set; }
    public bool InverseGravity { get; private set; }
    public bool DeadOrReachedExit { get; private set; }

    public void SetNormalizedHorizontalSpeed(float normalizedHorizontalSpeed)
    {
        _normalizedHorizontalSpeed = normalizedHorizontalSpeed;
    }

    /// <summary>
    /// Back to the start of a run, facing the given way, under normal gravity.
    /// </summary>
    public void Reset_UpdateStates(float normalizedHorizontalSpeed)
    {
        _normalizedHorizontalSpeed = normalizedHorizontalSpeed;
        NewFrame_UpdateStates();
        Grounded = true;
        IsIdle = Dashing = OnTheAirAfterDash = Fallingstarted = IsFalling = false;
        IsSwipingup = IsDoubleJumpDone = IsswipingDown = IsClimbingFromEdge = IsSlidingFromEdge = false;
        DeadOrReachedExit = InverseGravity = false;
    }

    public void NewFrame_UpdateStates()
    {
        IsCollidingBelow = IsCollidingAbove = false;
        IsMovingUpSlope = IsMovingDownSlope = IsRollingWhenGoUpSople = MayIdle = false;
    }

    public void StartRun_UpdateStates()
    {
        DeadOrReachedExit = false;
        IsIdle = MayIdle = false;
    }

    #region Ground and ceiling
    public void StandingOnSth_UpdateStates()
    {
        Landed();
    }

    public void CollidingAbove_UpdateStates()
    {
        IsCollidingAbove = true;
        IsSwipingup = false;
    }

    public void ClimbSlope_UpdateStates()
    {
        Landed();
        IsMovingUpSlope = true;
        IsMovingDownSlope = false;
    }

    public void DescendSlopeUnderLimit_UpdateStates()
    {
        Landed();
        IsMovingDownSlope = true;
        IsMovingUpSlope = false;
    }

    /// <summary>Steeper than the descend limit: the character slides down the slope.</summary>
    public void DescendSlopeUpLimit_UpdateStates()
    {
        DescendSlopeUnderLimit_UpdateStates();
    }

    /// <summary>Pressing up a slope too steep to climb: the character rolls back down it.</summary>
    public void RollingUnderLimit_UpdateStates()
    {
        Landed();
        IsRollingWhenGoUpSople = true;
        IsMovingUpSlope = false;
    }

    /// <summary>As RollingUnderLimit, on a slope of 70 degrees or more, falling at full speed.</summary>
    public void RollingUpLimit_UpdateStates()
    {
        RollingUnderLimit_UpdateStates();
    }

    void Landed()
    {
        IsCollidingBelow = Grounded = true;
        IsSwipingup = IsDoubleJumpDone = IsswipingDown = OnTheAirAfterDash = false;
        Fallingstarted = IsFalling = false;
        IsClimbingFromEdge = false;
    }
    #endregion

    #region Walls and edges
    public void MayIdle_UpdateStates()
    {
        MayIdle = true;
    }

    /// <summary>Stopped by a wall: no running until the character is turned.</summary>
    public void Idle_UpdateStates()
    {
        IsIdle = true;
        MayIdle = false;
        Dashing = false;
        IsRollingWhenGoUpSople = false;
    }

    public void ChangeDirection_UpdateStates(float direction)
    {
        _normalizedHorizontalSpeed = direction;
        IsIdle = MayIdle = false;
        Dashing = false;
    }

    public void ClimbFromEdge_UpdateStates()
    {
        IsClimbingFromEdge = true;
        IsSlidingFromEdge = false;
        IsSwipingup = false;
        Fallingstarted = IsFalling = false;
        IsIdle = MayIdle = false;
    }

    /// <summary>The edge is no longer in front: the climb is over and the character leaves it.</summary>
    public void SlidingFromEdge_UpdateStates()
    {
        IsSlidingFromEdge = true;
        IsClimbingFromEdge = false;
    }

    public void SlidingFromEdgeEnded_UpdateStates()
    {
        IsSlidingFromEdge = false;
    }
    #endregion

    #region Falling
    public void Fallingstarted_UpdateStates()
    {
        Fallingstarted = true;
    }

    public void Falling_UpdateStates()
    {
        IsFalling = true;
        Grounded = false;
    }

    public void FallingEnded_UpdateStates()
    {
        Fallingstarted = IsFalling = false;
    }
    #endregion

    #region Moves
    public void Jump_UpdateStates()
    {
        IsSwipingup = true;
        Grounded = false;
        IsIdle = MayIdle = false;
        Dashing = OnTheAirAfterDash = false;
        IsswipingDown = false;
        Fallingstarted = IsFalling = false;
        IsClimbingFromEdge = false;
    }

    public void DoubleJump_UpdateStates()
    {
        Jump_UpdateStates();
        IsDoubleJumpDone = true;
    }

    /// <summary>The jump stopped rising; gravity takes over from the jump's gravity.</summary>
    public void ReachedJumpTop_UpdateStates()
    {
        IsSwipingup = false;
    }

    public void SwipeDown_UpdateStates()
    {
        IsswipingDown = true;
        Grounded = false;
        IsSwipingup = false;
        Dashing = OnTheAirAfterDash = false;
        IsClimbingFromEdge = false;
    }

    public void Dash_UpdateStates()
    {
        Dashing = true;
        IsIdle = MayIdle = false;
        IsSwipingup = false;
        OnTheAirAfterDash = false;
        Fallingstarted = IsFalling = false;
    }

    public void StopDashing_UpdateStates()
    {
        Dashing = false;
    }

    public void OnTheAirAfterDash_UpdateStates()
    {
        OnTheAirAfterDash = true;
    }
    #endregion

    /// <summary>
    /// Flips which way is down. The character leaves the surface it stood on and falls the new way.
    /// </summary>
    public void ChangeGravity()
    {
        InverseGravity = !InverseGravity;
        Grounded = false;
        IsSwipingup = IsswipingDown = false;
        IsClimbingFromEdge = false;
    }

    public void DeadOrReachToExit_UpdateStates()
    {
        DeadOrReachedExit = true;
        Dashing = OnTheAirAfterDash = false;
        IsSwipingup = IsswipingDown = false;
        IsIdle = MayIdle = false;
        IsClimbingFromEdge = IsSlidingFromEdge = false;
    }
}
