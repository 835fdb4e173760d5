/*
 * Stops the player on contact by zeroing horizontal speed, both forces and both gravity values.
 */
using UnityEngine;

public class GrabbablePlatform : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            // Matches by tag, unlike the name checks in the other triggers.
            other.GetComponent<CharacterController2D_01>().State.SetNormalizedHorizontalSpeed(0);
            other.GetComponent<PlayerMovementController_01>().Gravity = 0;
            other.GetComponent<PlayerMovementController_01>().GravityInJump = 0;
            other.GetComponent<CharacterController2D_01>().SetHorizontalForce(0);
            other.GetComponent<CharacterController2D_01>().SetVerticalForce(0);
        }
    }
}
