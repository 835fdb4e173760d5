/*
 * When the animator leaves this state, clears the PositionCorrection offset on the same object, so
 * its LateUpdate stops shifting the object. The object needs that component.
 */
using UnityEngine;

public class PaddlingStateScript : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.GetComponent<PositionCorrection>().PositionCorrectionOffset = Vector2.zero;
    }
}
