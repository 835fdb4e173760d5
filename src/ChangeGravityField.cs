/*
 * Flips the player's gravity when the player enters the trigger. It negates both gravity values
 * and both jump magnitudes, mirrors the player vertically through localScale.y, and tells the
 * controller state that gravity changed.
 */
using UnityEngine;

public class ChangeGravityField : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            Debug.Log("change gravity" );
            PlayerMovementController_01 _player = other.GetComponent<PlayerMovementController_01>();
            // Each entry negates the values again, so passing through the field twice restores the
            // starting gravity and orientation.
            _player.Gravity *= -1;
            _player.GravityInJump *= -1;

            Transform transform_player = _player.GetComponent<Transform>();
            transform_player.localScale = new Vector3(transform_player.localScale.x, -transform_player.localScale.y, transform_player.localScale.z);

            _player.GetComponent<CharacterController2D_01>().State.ChangeGravity();

            _player.GetComponent<CharacterController2D_01>().JumpMagnitude *= -1;
            _player.GetComponent<CharacterController2D_01>().DoubleJumpMagnitude *= -1;
        }
    }
}
