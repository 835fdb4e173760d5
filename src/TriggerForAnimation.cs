/*
 * When the player enters, enables the parent animator and flags the entry. The next LateUpdate
 * sets every animator parameter to false, sets the named bool to true, applies a fixed offset to
 * the parent's PositionCorrection if one exists, and destroys the trigger if DestroyAtPassed is
 * set.
 */
using UnityEngine;

public class TriggerForAnimation : MonoBehaviour {

	public AnimationClip AnimationMustRunOnEnter;
	public Animator AnimatorOfPlatformParent;
	public bool		DestroyAtPassed;
	public string 	AnimatorControllerParameter;
	void LateUpdate()
	{
		if (triggerEnters) {


			// Clearing every parameter first leaves only the chosen bool true.
			foreach(AnimatorControllerParameter parameter in AnimatorOfPlatformParent.parameters)
			{
				AnimatorOfPlatformParent.SetBool (parameter.name,false);
			}
			AnimatorOfPlatformParent.SetBool (AnimatorControllerParameter,true);
			triggerEnters = false;

			if (transform.parent.GetComponent<PositionCorrection> ()) {
				transform.parent.GetComponent<PositionCorrection> ().PositionCorrectionOffset = new Vector2 (295, -70);
			}

			if (DestroyAtPassed) {
				Destroy (this.gameObject);
			}

		}
	}

	private bool triggerEnters;


	void OnTriggerEnter2D(Collider2D other) {
		if (other.name=="Player") {
			Debug.Log ("player enter trigger");
			if (!AnimatorOfPlatformParent.enabled) {
				AnimatorOfPlatformParent.enabled = true;
			}

			// The animator change waits for LateUpdate.
			triggerEnters = true;

		}

	}
}
