/*
 * When called with a character controller, sets its vertical force to JumpMagnitude.
 */
using UnityEngine;

public class JumpPlatform : MonoBehaviour {

    public float JumpMagnitude = 10f;

    public void ControllerEnter2D(CharacterController2D_01 controller)
    {
        controller.SetVerticalForce(JumpMagnitude);
    }

}
