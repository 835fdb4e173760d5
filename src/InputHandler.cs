/*
 * Turns the swipe and dash flags that InputManager sets each frame into at most one movement call
 * on CharacterController2D_01, and returns whether the controller reports that a move was made.
 */
using UnityEngine;

public class InputHandler : MonoBehaviour
{
    public CharacterController2D_01 _controller;

    InputManager _inputManager;
    public bool ignoreInput;

    // Use this for initialization
    void Start()
    {
        _controller = GetComponent<CharacterController2D_01>();
        _inputManager = GetComponent<InputManager>();
    }

    public bool HandleInput()
    {
        // A paused game or a set ignoreInput blocks every move. GameManager.Instance must already
        // exist.
        if (ignoreInput || GameManager.Instance.gameState == GameState.Paused)
        {
            return false;
        }
        // The flags are checked in priority order and only the first set flag acts. For example, a
        // frame with both SwipeUp and SwipeRight set only moves right.
        if (_inputManager.SwipeLeft)
        {
            return (_controller.ChangeDirectionOrDashToLeft());
        }
        else if (_inputManager.SwipeRight)
        {
            return (_controller.ChangeDirectionOrDashToRight());
        }

        if (_inputManager.SwipeUp)
        {
            return (_controller.Jump());
        }

        if (_inputManager.SwipeDown)
        {
            return (_controller.SwipeDown());
        }

        if (_inputManager.DashLeft)
        {
            return (_controller.DashOrChangeDirectionToLeft());
        }
        else if (_inputManager.DashRight)
        {
            return (_controller.DashOrChangeDirectionToRight());
        }
        return false;
    }
}
