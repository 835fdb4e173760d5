/*
 * Sets an offset so that an animated object keeps its Start position: UpdateCorrectionFactor poses
 * the object at the clip's first frame and stores start minus that pose. LateUpdate, which runs
 * after animation each frame, adds the offset while the Animator is enabled. For example, a start
 * of (0,0) and a first frame at (3,1) give an offset of (-3,-1).
 */
using UnityEngine;

public class PositionCorrection : MonoBehaviour
{
    public Vector2 PositionCorrectionOffset;

    private Animator _animatorComponent;

    private Vector3 _initialPlatformPosition;

    private void Start()
    {
        // Must be captured before UpdateCorrectionFactor runs, since the offset is measured from
        // here.
        _initialPlatformPosition = transform.position;

        _animatorComponent = GetComponent<Animator>();
    }

    private void LateUpdate()
    {
        if (_animatorComponent.enabled)
        {
            transform.position += new Vector3(PositionCorrectionOffset.x, PositionCorrectionOffset.y, 0f);//platform needs to be back to zero
        }
    }

    public void UpdateCorrectionFactor(AnimationClip selectedAnimation)
    {
        Debug.Log("in update correctionfactor");

        // Sampling at time 0 moves the object right away, so the next read of transform.position
        // gives the clip's first-frame position.
        selectedAnimation.SampleAnimation(gameObject, 0);

        Debug.Log("after update correctionfactor");

        PositionCorrectionOffset = _initialPlatformPosition - transform.position;

        Debug.Log("after update correctionfactor");
    }
}
