/*
 * Drives the player through small built levels frame by frame and checks where its collider ends
 * up and what its controller state reports. Each test calls Build, or in the first test loads a
 * chapter level through Scenes and LevelManager. It then advances time with Engine.Run,
 * Engine.Step or MaxY while Host sends keys, swipes and taps. Build sets the level, player and
 * controller fields. The State, X and Y shortcuts and Place read them, so Build must run before
 * any of them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Issue 5: the player's movement on small levels built as the host builds its levels (platforms on the
// Platform, Cloud and edge layers under a "Level" root; the Player with its controller, movement
// controller, InputManager and InputHandler), driven by keys and touches through InputManager.
public class MovementTests
{
    /// <summary>
    /// MaxY turns seconds into rounded steps of this size, so 0.3 s is 18 steps and 1.2 s is 72.
    /// </summary>
    const float Frame = 1f / 60;
    GameObject level, player;
    CharacterController2D_01 controller;

    public MovementTests()
    {
        Engine.Reset();
        // Each test gets a new empty directory, so nothing written under persistentDataPath by one
        // test is read by the next.
        Application.persistentDataPath = Directory.CreateTempSubdirectory("movement").FullName;
    }

    /// <summary>
    /// These read the player built last and throw a NullReferenceException if no player or
    /// controller has been set yet.
    /// </summary>
    CharacterState2D_01 State => controller.State;
    float X => player.transform.position.x;
    float Y => player.transform.position.y;

    // A floor with its top at y 0 from x -20 to 60, the pieces given, and the player standing at x.
    void Build(float x = 0, float y = 1, Action pieces = null)
    {
        DataManager.LoadLevelData();
        Engine.Build(() =>
        {
            new GameObject("Game Manager").AddComponent<GameManager>();
            level = new GameObject("Level");
            // Centred at (20, -1) and 80 by 2, so it spans x -20 to 60 and y -2 to 0.
            Piece("Floor", 8, 20, -1, 80, 2);
            // Extra pieces are made after the floor and before the player, inside the same Build,
            // so they exist when the player's components are added.
            pieces?.Invoke();
            player = new GameObject("Player") { tag = "Player", layer = 11 };
            player.transform.position = new Vector3(x, y, 0);
            // A 1 by 2 box centred at the default y 1 has its bottom at 0, on the floor top. That
            // is why the standing heights in the tests are a platform's top plus 1.
            player.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
            controller = player.AddComponent<CharacterController2D_01>();
            player.AddComponent<PlayerMovementController_01>();
            player.AddComponent<InputManager>();
            player.AddComponent<InputHandler>();
            player.AddComponent<CharacterSFXEmitter>();
            // One emitter per event name; the jump test reads these names back from the log.
            foreach (var sound in new[] { "Jump", "Steps", "DoubleJump", "Dash", "Landing", "SwipeDown", "Slide" })
                player.AddComponent<FMODUnity.StudioEventEmitter>().Event = sound;
        });
        // One frame is stepped after building, before any test acts.
        Engine.Step(Frame);
    }

    // An object on the layer under the Level root, at (x, y).
    GameObject Place(string name, int layer, float x, float y)
    {
        var go = new GameObject(name) { layer = layer };
        // Every placed object becomes a child of the Level root, so Build must already have
        // created level.
        go.transform.SetParent(level.transform, false);
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    // A box platform under the Level root, centred at (x, y).
    GameObject Piece(string name, int layer, float x, float y, float w, float h)
    {
        var go = Place(name, layer, x, y);
        // The size is the full width and height around the centre, so a piece spans x ± w/2 and y
        // ± h/2.
        go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        return go;
    }

    // A polygon platform on the Platform layer, its points from (5, 0).
    void Polygon(string name, params Vector2[] points) => Place(name, 8, 5, 0).AddComponent<PolygonCollider2D>().points = points;

    /// <summary>
    /// Triggers are not put under the Level root and keep the default layer. The component T is
    /// added after its trigger collider and returned, so a test can set fields on it.
    /// </summary>
    static T Trigger<T>(float x, float y, float w, float h) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.position = new Vector3(x, y, 0);
        var box = go.AddComponent<BoxCollider2D>();
        (box.size, box.isTrigger) = (new Vector2(w, h), true);
        return go.AddComponent<T>();
    }

    // Steps frame by frame, returning the highest y reached.
    float MaxY(float seconds, Action eachFrame = null)
    {
        float max = Y;
        // Frame count is seconds × 60 rounded; 2 s is 120 steps.
        for (int i = 0; i < Mathf.RoundToInt(seconds * 60); i++)
        {
            // The per-frame action runs before each step, so a flag sampled or a platform moved
            // here is seen by that step.
            eachFrame?.Invoke();
            Engine.Step(Frame);
            // The starting Y is counted too, so a player who never rises returns where it stood.
            max = Mathf.Max(max, Y);
        }
        return max;
    }

    void AssertStandingAt(float y)
    {
        // Both flags are required, so touching something below while not yet grounded fails.
        Assert.True(State.Grounded && State.IsCollidingBelow, "not on the ground at " + player.transform.position);
        // Allows 0.03 either way; AssertStandingAt(1) accepts Y from 0.97 to 1.03.
        Assert.InRange(Y, y - 0.03f, y + 0.03f);
    }

    [Fact]
    public void OnTheHostsLevelItWaitsForTheTapThenRunsAndStaysOnTheFloor()
    {
        Scenes.RegisterAll();
        Scenes.Begin();
        // The waits let the scenes start and the level's player appear before it is found by its
        // tag.
        Host.Wait(0.5f);
        LevelManager.Instance.LoadLevelFromChapter(0, 7);
        Host.Wait(1);
        player = GameObject.FindGameObjectWithTag("Player");
        controller = player.GetComponent<CharacterController2D_01>();
        Assert.Equal(new Vector3(0, 1, 0), player.transform.position);

        Host.Tap();   // "Tap To Start"
        // Four checks half a second apart cover 2 s of running, each needing the player still on
        // the floor.
        for (int i = 0; i < 4; i++)
        {
            Host.Wait(0.5f);
            AssertStandingAt(1);
        }
        // After 2 s, X between 10 and 16 means it ran at about 5 to 8 units per second.
        Assert.InRange(X, 10, 16);
        Assert.Equal(1, State.NormalizedHorizontalSpeed);
    }

    [Fact]
    public void AWallStopsItUntilATurnSendsItBack()
    {
        // The wall is centred at 10.5 and is 1 wide, so its face is at x 10 and a half-width-0.5
        // player stops at 9.5.
        Build(pieces: () => Piece("Wall", 8, 10.5f, 3, 1, 6));
        Engine.Run(3);
        Assert.True(State.IsIdle);
        Assert.InRange(X, 9.4f, 9.5f);
        AssertStandingAt(1);

        // Left is against the run here, so it reads as a turn; the negative x scale shows the
        // player now faces left.
        Host.Key(KeyCode.LeftArrow);
        Assert.Equal(InputManager.MoveType.ChangeDirection, controller.LastMove);
        Assert.False(State.IsIdle);
        Engine.Run(1);
        Assert.Equal(-1, State.NormalizedHorizontalSpeed);
        Assert.True(X < 5, "ran back to " + X);
        Assert.True(player.transform.localScale.x < 0);
    }

    [Fact]
    public void AJumpRisesAndLandsOnTheFloorAgainWithItsSounds()
    {
        var sounds = new List<string>();
        // "FMOD: start " is 12 characters, so Substring(12) leaves just the event name.
        Application.LogCallback hear = (message, stack, type) => { if (message.StartsWith("FMOD: start ")) sounds.Add(message.Substring(12)); };
        Application.logMessageReceived += hear;
        // The log event is static, so the handler is removed in finally even when an assert fails;
        // otherwise it would keep collecting in later tests.
        try
        {
            Build();
            Engine.Run(0.5f);
            Host.Key(KeyCode.UpArrow);
            Assert.Equal(InputManager.MoveType.Jump, controller.LastMove);
            Assert.False(State.Grounded);
            // A peak of 3.5 to 5 is a rise of 2.5 to 4 above the standing y of 1.
            Assert.InRange(MaxY(1.5f), 3.5f, 5);
            AssertStandingAt(1);
        }
        finally { Application.logMessageReceived -= hear; }
        Assert.Equal(new[] { "Steps", "Jump", "Landing", "Steps" }, sounds);
    }

    [Fact]
    public void ASecondJumpInTheAirWorksOnceAndAThirdIsRefused()
    {
        Build();
        var moves = new List<InputManager.MoveType>();
        // The listener is attached after one more frame, so moves holds only the moves made from
        // here on.
        Engine.Step(Frame);
        player.GetComponent<InputManager>().moveMade.AddListener(moves.Add);
        Host.Key(KeyCode.UpArrow);
        float single = MaxY(0.3f);
        Host.Key(KeyCode.W);
        float afterDouble = MaxY(0.4f);
        // The second jump must lift the peak at least 1.5 above the first jump's peak after 0.3 s.
        Assert.True(afterDouble > single + 1.5f, single + " then " + afterDouble);
        float velocity = controller.Velocity.y;
        Host.Key(KeyCode.UpArrow);
        // A third press must not raise the vertical velocity; it may only stay or keep falling.
        Assert.True(controller.Velocity.y <= velocity, "third jump pushed up");
        Assert.Equal(new[] { InputManager.MoveType.Jump, InputManager.MoveType.DoubleJump }, moves);
        MaxY(2);
        AssertStandingAt(1);
        Host.Key(KeyCode.UpArrow);   // landing gives both jumps back
        Host.Key(KeyCode.W);
        Assert.Equal(InputManager.MoveType.DoubleJump, moves[^1]);
    }

    [Fact]
    public void ADashCoversMoreGroundThanRunningAndStopsAtAWall()
    {
        Build(pieces: () => Piece("Wall", 8, 20.5f, 3, 1, 6));
        Engine.Run(1);
        float x0 = X;
        Engine.Run(0.25f);
        // The running distance is taken over 0.25 s after a second of running, as the yardstick
        // for the dash.
        float run = X - x0;

        x0 = X;
        Host.Swipe(Vector2.right, fast: true);   // fast, along the run: a dash
        Assert.Equal(InputManager.MoveType.Dash, controller.LastMove);
        Engine.Run(0.25f);
        Assert.True(X - x0 > 2 * run, "dash " + (X - x0) + " run " + run);
        AssertStandingAt(1);

        while (X < 16) Engine.Step(Frame);
        // From X of at least 16, a dash reaches the wall's face at 20 within 0.3 s and must end
        // there with X at 19.5.
        Host.Key(KeyCode.RightArrow);      // along the run again: a dash, into the wall
        Assert.True(State.Dashing);
        Engine.Run(0.3f);
        Assert.False(State.Dashing);
        Assert.InRange(X, 19.4f, 19.5f);
        AssertStandingAt(1);
    }

    [Fact]
    public void ASwipeAgainstTheRunTurnsAndAFlickAgainstItTurnsAndDashes()
    {
        Build();
        Engine.Run(0.5f);
        Host.Key(KeyCode.LeftArrow);   // a swipe
        Assert.Equal(InputManager.MoveType.ChangeDirection, controller.LastMove);
        Assert.False(State.Dashing);
        Engine.Run(0.5f);
        Host.Swipe(Vector2.right, fast: true);   // the dash gesture
        Assert.Equal(InputManager.MoveType.Dash, controller.LastMove);
        Assert.True(State.Dashing && State.NormalizedHorizontalSpeed == 1);
    }

    [Fact]
    public void ASwipeDownInTheAirLandsAndOnThePlatformDropsThroughIt()
    {
        // Upper is centred at (5, 2.75) and is 20 by 0.5, spanning x -5 to 15 with its top at 3. A
        // player at 4.2 has its feet at 3.2 and settles to 4.
        Build(0, 4.2f, () => Piece("Upper", 8, 5, 2.75f, 20, 0.5f));
        Engine.Run(0.5f);
        Host.Key(KeyCode.UpArrow);
        Engine.Run(0.2f);
        Host.Key(KeyCode.DownArrow);   // in the air: lands at once, on the platform the jump left
        Engine.Run(0.1f);
        AssertStandingAt(4);
        // A downward swipe while standing is a Drop, which takes it through Upper to the floor.
        Host.Swipe(Vector2.down);
        Assert.Equal(InputManager.MoveType.Drop, controller.LastMove);
        Engine.Run(1);
        AssertStandingAt(1);
        Assert.False(State.IsswipingDown);
        // Upper ends at x 15. X under 14 shows it went down through the platform rather than
        // running off its end.
        Assert.True(X < 14, "left the platform's span: " + X);
    }

    [Fact]
    public void RunningOffALedgeFallsAndLands()
    {
        // The ledge spans x -6 to 2 with its top at 3. The player starts on it and leaves it past
        // x 2.
        Build(0, 4, () => Piece("Ledge", 8, -2, 2.75f, 8, 0.5f));
        bool fell = false;
        // The flag gathers IsFalling over every frame, so a fall at any point counts even though
        // it has ended by the check.
        MaxY(2, () => fell |= State.IsFalling);
        Assert.True(fell);
        Assert.False(State.IsFalling);
        Assert.True(X > 4);
        AssertStandingAt(1);
    }

    [Fact]
    public void ASlopeUnderTheLimitIsClimbed()
    {
        Build(pieces: () =>
        {
            // Offset by (5, 0), the points become (5,0), (13,0) and (13,3): a rise of 3 over 8,
            // about 20.6 degrees. The plateau spans x 13 to 27 with its top at 3, level with the
            // slope's top.
            Polygon("Slope", Vector2.zero, new Vector2(8, 0), new Vector2(8, 3));
            Piece("Plateau", 8, 20, 1.5f, 14, 3);
        });
        bool climbed = false;
        MaxY(3, () => climbed |= State.IsMovingUpSlope);
        Assert.True(climbed);
        Assert.True(X > 14, "stuck at " + X);
        AssertStandingAt(4);
    }

    [Fact]
    public void ARampIsClimbedPassedAndDescendedAndTheRunGoesOn()
    {
        // In world terms the ramp rises 1.5 from x 5 to 9 and falls back to 0 at x 13.
        Build(pieces: () => Polygon("Ramp", Vector2.zero, new Vector2(8, 0), new Vector2(4, 1.5f)));
        bool climbed = false, descended = false;
        MaxY(4, () => { climbed |= State.IsMovingUpSlope; descended |= State.IsMovingDownSlope; });
        Assert.True(climbed && descended);
        Assert.True(X > 16, "stuck at " + X);
        AssertStandingAt(1);
    }

    [Fact]
    public void ACloudIsJumpedThroughFromBelowAndLandedOn()
    {
        // The cloud spans x -3 to 15 with its top at 2.5. Landing on it from a jump gives a
        // standing y of 3.5.
        Build(pieces: () => Piece("Cloud", 10, 6, 2.4f, 18, 0.2f));
        Host.Key(KeyCode.UpArrow);
        MaxY(1.2f);
        AssertStandingAt(3.5f);
        Engine.Run(0.3f);
        AssertStandingAt(3.5f);
    }

    [Fact]
    public void AMovingPlatformCarriesThePlayer()
    {
        GameObject platform = null;
        // The platform spans x -5 to 25 with its top at 3, so standing on it gives y 4.
        Build(0, 4.2f, () => platform = Piece("Moving", 8, 10, 2.75f, 30, 0.5f));
        Engine.Run(1);
        AssertStandingAt(4);
        float x0 = X, y0 = Y;
        // Each frame moves it by (3, 1)/60, which totals (3, 1) over the 60 frames. The player
        // ends 1 higher, and the x range includes those 3 units of carry added to its own run.
        MaxY(1, () => platform.transform.position += new Vector3(3, 1, 0) * Frame);
        Assert.InRange(X - x0, 9.5f, 10.5f);
        AssertStandingAt(y0 + 1);
    }

    [Fact]
    public void AGravityFieldMakesItFallUpwardAndLandOnTheCeiling()
    {
        Build(pieces: () =>
        {
            // The ceiling's bottom is at 5, so a flipped player 2 tall stands at y 4.
            Piece("Ceiling", 8, 20, 6, 80, 2);
            // The field spans x 3.5 to 4.5 and y 0 to 4, across the player's running path.
            Trigger<ChangeGravityField>(4, 2, 1, 4);
        });
        Engine.Run(1.5f);
        Assert.True(State.InverseGravity);
        Assert.True(player.transform.localScale.y < 0);
        AssertStandingAt(4);
        float x = X;
        Engine.Run(0.5f);
        Assert.True(X > x + 2);
        AssertStandingAt(4);
        Host.Key(KeyCode.UpArrow);   // a jump away from the ceiling, toward the floor
        Engine.Run(0.3f);
        Assert.True(Y < 3, "jumped to " + Y);

        player.transform.position = new Vector3(0, 1, 0);   // carried back to the start, as PlayerVFX does
        // HardReset runs after the position is set. It must clear inverse gravity, give gravity
        // back as -30 and leave a positive scale and jump.
        controller.HardReset();
        Assert.False(State.InverseGravity);
        Assert.Equal(-30, player.GetComponent<PlayerMovementController_01>().Gravity);
        Assert.True(player.transform.localScale.y > 0 && controller.JumpMagnitude > 0);
        Engine.Run(0.3f);
        AssertStandingAt(1);
    }

    [Fact]
    public void AnEdgeOnAStepTooSteepToClimbLetsItClimbUp()
    {
        Build(pieces: () =>
        {
            Piece("Step", 8, 13, 0.6f, 6, 1.2f);
            // The step spans x 10 to 16 with its top at 1.2. The 0.2-wide edge on layer 9 covers
            // its left face from x 9.9 to 10.1. Standing on the step gives 2.2.
            Piece("Edge", 9, 10, 0.6f, 0.2f, 1.2f);
        });
        Engine.Run(2);
        Assert.True(X > 11, "stuck at " + X);
        AssertStandingAt(2.2f);
    }

    [Fact]
    public void AGrabHoldsItAndTheResetGivesItsRunAndGravityBack()
    {
        Build(pieces: () => Trigger<GrabbablePlatform>(4, 1, 1, 2));
        Engine.Run(1.5f);
        float x = X;
        Engine.Run(0.5f);
        // Exact equality: while held, the player does not move at all, and gravity reads 0.
        Assert.Equal(x, X);
        Assert.Equal(0, player.GetComponent<PlayerMovementController_01>().Gravity);

        player.transform.position = new Vector3(-10, 1, 0);   // carried back to the start, as PlayerVFX does
        controller.HardReset();
        Host.Key(KeyCode.UpArrow);
        Assert.True(MaxY(1.2f) > 2);
        AssertStandingAt(1);
        Assert.True(X > -8);
    }

    [Fact]
    public void ABoosterAndAJumpPadThrowIt()
    {
        Build(pieces: () =>
        {
            // The booster's force is set to 20 inside Build, before it runs a frame. The booster
            // spans x 3.5 to 4.5 and y 0 to 1.
            Scenes.Set(Trigger<Booster>(4, 0.5f, 1, 1), "_forceOfBooster", 20f);
            // The pad spans x 15 to 17 with its top at 0.5.
            Trigger<JumpPlatform>(16, 0.25f, 2, 0.5f);
        });
        Assert.True(MaxY(2) > 5);
        while (X < 13) Engine.Step(Frame);
        // The player must be back on the floor before it reaches the pad at 15, so the next peak
        // is the pad's alone.
        AssertStandingAt(1);
        Assert.InRange(MaxY(1), 2.5f, 4);
        AssertStandingAt(1);
    }
}
