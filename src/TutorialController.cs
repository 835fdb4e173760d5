/*
 * Runs a scripted list of tutorial moves. While in game, each frame slows the game as the player
 * nears the current move's freeze area facing a trigger direction, and freezes play once the
 * player's position is inside it. While frozen, the required gesture performs the move on the
 * player's controller, reports it to ObjectiveTracker and an analytics funnel step, and
 * CompleteTutorial unfreezes and advances currentMove. tutorialMove, freezeAreas and
 * triggerDirection are all read at the same index currentMove.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour
{
    /// <summary>
    /// Bit flags; Both sets both bits, so the per-side tests in Update each match it.
    /// </summary>
    public enum TriggerDirection : byte
    {
        Left = 1 << 0,
        Right = 1 << 1,
        Both = Left | Right
    }
    public enum TutorialTypes
    {
        Jump,
        DashLeft,
        DoubleJump
    }

    [System.Serializable]
    public enum MoveType
    {
        Jump,
        DoubleJump,
        DashLeft,
        DashRight,
        SpeedLand,
        TurnRight,
        TurnLeft,
        JumpAtStartOfLevel
    }
    public bool isDone { get; private set; }
    [Space(12f)]
    [SerializeField] TutorialUI ui;
    [SerializeField] InputHandler _player;
    [SerializeField] InputManager _inputManager;
    [SerializeField] Animator _playerAnimator;
    /// <summary>
    /// Update uses freeze areas only while currentMove is below this length, and triggerDirection
    /// needs an entry at each of those indices.
    /// </summary>
    [SerializeField] Collider2D[] freezeAreas;
    [SerializeField] MoveType[] tutorialMove;
    [SerializeField] TriggerDirection[] triggerDirection;
    [SerializeField] TutorialTypes TutorialType;
    /// <summary>
    /// Index of the move in progress; grows by one per CompleteTutorial and returns to 0 in Reset.
    /// </summary>
    int currentMove;

    /// <summary>
    /// Within this distance of the freeze area, slow motion ramps in.
    /// </summary>
    [SerializeField] float slowMotionDistance = 2f;

    /// <summary>
    /// Counts unscaled time, so the wait still ends while Time.timeScale is zero, then lets input
    /// through again.
    /// </summary>
    System.Collections.IEnumerator WaitForRealSeconds(float seconds)
    {
        float timePassed = 0f;
        while (timePassed < seconds)
        {
            timePassed += Time.unscaledDeltaTime;
            yield return null;
        }

        _player.ignoreInput = false;
    }

    /// <summary>
    /// Freezes on the current move: shows its UI, makes the player ignore input, pauses the
    /// animator and sets gameSpeed to 0; Update's frozen branch then waits for the gesture.
    /// </summary>
    private void Stop()
    {
        ui.ShowTutorial(currentMove);
        _player.ignoreInput = true;
        _playerAnimator.enabled = false;
        GameManager.Instance.gameSpeed = 0f;
    }

    /// <summary>
    /// Undoes Stop, also restores the animator speed raised by slow motion, and moves on to the
    /// next move.
    /// </summary>
    public void CompleteTutorial()
    {
        _player.ignoreInput = false;
        _playerAnimator.enabled = true;
        _playerAnimator.speed = 1f;
        ui.HideTutorial(currentMove);
        GameManager.Instance.gameSpeed = 1f;
        currentMove++;
    }

    private void Update()
    {
        // The length check also keeps tutorialMove[currentMove] in range for both switches below.
        if (GameManager.Instance.gameState != GameState.InGame || currentMove >= tutorialMove.Length)
            return;

        // ignoreInput true means Stop froze the player, so the move has to be carried out here on
        // _player._controller, and _actionOfTouchIsDone marks the touch as used.
        if (_player.ignoreInput)
        {
            switch (tutorialMove[currentMove])
            {
                case MoveType.JumpAtStartOfLevel:
                    // This case reads freezeAreas[currentMove], so it needs a freeze area at that
                    // index; a tap inside it finishes the move without moving the player.
                    if (freezeAreas[currentMove].OverlapPoint(_player.transform.position) && _inputManager.Tap)
                    {
                        CompleteTutorial();
                        AnalyticsManager.Instance.TutorialFunelSteps("step02");
                    }
                    break;
                case MoveType.Jump:
                    if (_inputManager.SwipeUp)
                    {
                        _player._controller.Jump();
                        _inputManager._actionOfTouchIsDone = true;
                        ObjectiveTracker.Instance.OnCharacterMove(InputManager.MoveType.Jump);
                        CompleteTutorial();
                        // The funnel step sent depends on level and chapter: level 2 of chapter 1
                        // sends step12, and levels not listed send nothing.
                        if (LevelManager.Instance.CurrentLevelIndex == 1 && LevelManager.Instance.currentChapter == 1)
                        {
                            AnalyticsManager.Instance.TutorialFunelSteps("step06");
                        }
                        else if (LevelManager.Instance.CurrentLevelIndex == 2 && LevelManager.Instance.currentChapter == 1)
                        {
                            AnalyticsManager.Instance.TutorialFunelSteps("step12");
                        }
                        else if (LevelManager.Instance.CurrentLevelIndex == 4 && LevelManager.Instance.currentChapter == 1)
                        {
                            AnalyticsManager.Instance.TutorialFunelSteps("step20");
                        }
                        else if (LevelManager.Instance.CurrentLevelIndex == 5 && LevelManager.Instance.currentChapter == 1)
                        {
                            AnalyticsManager.Instance.TutorialFunelSteps("step25");
                        }

                    }
                    break;
                case MoveType.DoubleJump:
                    if (_inputManager.SwipeUp)
                    {
                        _player._controller.Jump();
                        _inputManager._actionOfTouchIsDone = true;
                        ObjectiveTracker.Instance.OnCharacterMove(InputManager.MoveType.DoubleJump);
                        CompleteTutorial();
                        if (LevelManager.Instance.CurrentLevelIndex == 4 && LevelManager.Instance.currentChapter == 1)
                        {
                            AnalyticsManager.Instance.TutorialFunelSteps("step21");
                        }
                    }
                    break;
                case MoveType.DashLeft:
                    if (_inputManager.DashLeft || _inputManager.SwipeLeft)
                    {
                        // Dash left and turn left both call ChangeDirectionOrDashToLeft, but
                        // report Dash and ChangeDirection respectively to ObjectiveTracker.
                        _player._controller.ChangeDirectionOrDashToLeft();
                        _inputManager._actionOfTouchIsDone = true;
                        ObjectiveTracker.Instance.OnCharacterMove(InputManager.MoveType.Dash);
                        CompleteTutorial();
                        if (LevelManager.Instance.CurrentLevelIndex == 1 && LevelManager.Instance.currentChapter == 1)
                        {
                            AnalyticsManager.Instance.TutorialFunelSteps("step08");
                        }
                        else if (LevelManager.Instance.CurrentLevelIndex == 3 && LevelManager.Instance.currentChapter == 1)
                        {
                            AnalyticsManager.Instance.TutorialFunelSteps("step16");
                        }
                        else if (LevelManager.Instance.CurrentLevelIndex == 5 && LevelManager.Instance.currentChapter == 1)
                        {
                            AnalyticsManager.Instance.TutorialFunelSteps("step26");
                        }
                    }
                    break;
                case MoveType.DashRight:
                    if (_inputManager.DashRight || _inputManager.SwipeRight)
                    {
                        _player._controller.ChangeDirectionOrDashToRight();
                        _inputManager._actionOfTouchIsDone = true;
                        ObjectiveTracker.Instance.OnCharacterMove(InputManager.MoveType.Dash);
                        CompleteTutorial();
                        if (LevelManager.Instance.CurrentLevelIndex == 1 && LevelManager.Instance.currentChapter == 1)
                        {
                            AnalyticsManager.Instance.TutorialFunelSteps("step07");
                        }
                    }
                    break;
                case MoveType.SpeedLand:
                    if (_inputManager.SwipeDown)
                    {
                        _player._controller.SwipeDown();
                        _inputManager._actionOfTouchIsDone = true;
                        ObjectiveTracker.Instance.OnCharacterMove(InputManager.MoveType.Drop);
                        CompleteTutorial();
                    }
                    break;
                case MoveType.TurnLeft:
                    if (_inputManager.SwipeLeft || _inputManager.DashLeft)
                    {
                        _player._controller.ChangeDirectionOrDashToLeft();
                        _inputManager._actionOfTouchIsDone = true;
                        ObjectiveTracker.Instance.OnCharacterMove(InputManager.MoveType.ChangeDirection);
                        CompleteTutorial();
                        if (LevelManager.Instance.CurrentLevelIndex == 1 && LevelManager.Instance.currentChapter == 1)
                        {
                            AnalyticsManager.Instance.TutorialFunelSteps("step08");
                        }
                        else if (LevelManager.Instance.CurrentLevelIndex == 3 && LevelManager.Instance.currentChapter == 1)
                        {
                            AnalyticsManager.Instance.TutorialFunelSteps("step16");
                        }
                        else if (LevelManager.Instance.CurrentLevelIndex == 5 && LevelManager.Instance.currentChapter == 1)
                        {
                            AnalyticsManager.Instance.TutorialFunelSteps("step26");
                        }

                    }
                    break;
                case MoveType.TurnRight:
                    if (_inputManager.SwipeRight || _inputManager.DashRight)
                    {
                        _player._controller.ChangeDirectionOrDashToRight();
                        _inputManager._actionOfTouchIsDone = true;
                        ObjectiveTracker.Instance.OnCharacterMove(InputManager.MoveType.ChangeDirection);
                        CompleteTutorial();
                        if (LevelManager.Instance.CurrentLevelIndex == 1 && LevelManager.Instance.currentChapter == 1)
                        {
                            AnalyticsManager.Instance.TutorialFunelSteps("step07");
                        }
                    }
                    break;
            }
        }
        else
        {
            // With input not ignored, the player's own input carries out the move, so the gesture
            // only completes the step; JumpAtStartOfLevel has no case here and finishes only while
            // frozen.
            switch (tutorialMove[currentMove])
            {
                case MoveType.Jump:
                    if (_inputManager.SwipeUp)
                    {
                        CompleteTutorial();
                    }
                    break;
                case MoveType.DoubleJump:
                    if (_inputManager.SwipeUp)
                    {
                        CompleteTutorial();
                    }
                    break;
                case MoveType.DashLeft:
                    if (_inputManager.DashLeft || _inputManager.SwipeLeft)
                    {
                        CompleteTutorial();
                    }
                    break;
                case MoveType.DashRight:
                    if (_inputManager.DashRight || _inputManager.SwipeRight)
                    {
                        CompleteTutorial();
                    }
                    break;
                case MoveType.SpeedLand:
                    if (_inputManager.SwipeDown)
                    {
                        CompleteTutorial();
                    }
                    break;
                case MoveType.TurnLeft:
                    // Unlike the frozen branch, turn moves here accept only the swipe, not the
                    // dash input.
                    if (_inputManager.SwipeLeft)
                    {
                        CompleteTutorial();
                    }
                    break;
                case MoveType.TurnRight:
                    if (_inputManager.SwipeRight)
                    {
                        CompleteTutorial();
                    }
                    break;
            }
        }

        if (currentMove < freezeAreas.Length)
        {
            // Facing comes from the sign of localScale.x: negative matches Left, positive matches
            // Right, and zero matches neither, falling to normal speed.
            if ((((triggerDirection[currentMove] & TriggerDirection.Left) != 0) && _player.transform.localScale.x < 0)
                || (((triggerDirection[currentMove] & TriggerDirection.Right) != 0) && _player.transform.localScale.x > 0))
            {
                float dist = freezeAreas[currentMove].Distance(_player.GetComponent<BoxCollider2D>()).distance;
                if (dist < slowMotionDistance)
                {
                    // Both speeds follow dist / slowMotionDistance: with the default 2 and dist 1
                    // that is 0.5, giving gameSpeed 0.6 and animator speed 1.4; at dist 0 they
                    // reach 0.2 and 1.8.
                    GameManager.Instance.gameSpeed = Mathf.Lerp(0.2f, 1f, dist / slowMotionDistance);
                    _playerAnimator.speed = Mathf.Lerp(1.8f, 1f, dist / slowMotionDistance);
                    // Freezing needs the player's position point inside the area; while it stays
                    // inside and the move is not done, Stop runs again each frame after the
                    // slow-motion values are set.
                    if (freezeAreas[currentMove].OverlapPoint(_player.transform.position))
                    {
                        Stop();
                    }
                }

            }
            else
            {
                // Facing away from the trigger direction restores normal speed every frame, as
                // does being past the last freeze area below.
                GameManager.Instance.gameSpeed = 1f;
                _playerAnimator.speed = 1f;
            }
        }
        else
        {
            GameManager.Instance.gameSpeed = 1f;
            _playerAnimator.speed = 1f;
        }


    }

    /// <summary>
    /// Hides the current move's UI only when a move is still pending, then returns to the first
    /// move and turns the animator back on at normal speed.
    /// </summary>
    public void Reset()
    {
        if (currentMove < tutorialMove.Length)
        {
            ui.HideTutorial(currentMove);
        }
        currentMove = 0;
        _playerAnimator.enabled = true;
        _playerAnimator.speed = 1f;

    }
}
