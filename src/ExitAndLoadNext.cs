/*
 * When the player reaches the exit, the game is paused and the level is reported complete. If the
 * player has a movement controller, its state is updated and its input is switched off first.
 */
using UnityEngine;

public class ExitAndLoadNext : MonoBehaviour
{
    public string NextLevelName;
    public GameObject NextLevelButton;
    public Animator LevelAnimation;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name == "Player")
        {
            PlayerMovementController_01 _playerMover = other.GetComponent<PlayerMovementController_01>();
            if (_playerMover)
            {
                CharacterController2D_01 playerController = other.GetComponent < CharacterController2D_01>();
                playerController.State.DeadOrReachToExit_UpdateStates();
                other.GetComponent<InputManager> ().enabled = false;
            }
            // The pause and the completion report also run when the Player object has no
            // PlayerMovementController_01.
            GameManager.Instance.PauseGame();

            LevelManager.Instance.LevelCompleted();
        }
    }

    public void LoadNextLevel()
    {
    }
}
