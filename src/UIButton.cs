/*
 * Gives a UI element a press animation: OnPressed scales it up to maxScale times its scale at
 * Start, and Reset scales it back, with a light haptic tap on iPhone and macOS players. Both run
 * ChangeScale, which eases a scale factor with SmoothDamp in unscaled time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class UIButton : MonoBehaviour {

    private RectTransform _transform;
    private Vector3 _initialScale;
    private float _scaleFactor;
    private bool _scaling = false;

    public float scaleTime = 0.2f;
    public float maxScale = 1.2f;

    // Start is called before the first frame update
    void Start() {
        _transform = GetComponent<RectTransform>();
        _initialScale = _transform.localScale;
        _scaleFactor = 1f;
        _scaling = false;
    }

    public void OnPressed() {
        if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
            IOSNative.StartHapticFeedback(HapticFeedbackTypes.LIGHT);
        }

        StartCoroutine(ChangeScale(maxScale, this.scaleTime));
    }

    public void Reset() {
        StartCoroutine(ChangeScale(1f, this.scaleTime));
    }

    // Deactivating the object ends a running scale animation, so it no longer holds the next ones.
    void OnDisable() {
        _scaling = false;
    }

    IEnumerator ChangeScale(float s, float t) {
        // The _scaling flag queues animations, so a Reset called during a press waits until the
        // growth to maxScale ends, then shrinks back to 1.
        while (_scaling) { yield return null; }
        _scaling = true;

        float diff = Mathf.Abs(_scaleFactor - s);
        float rate = 0f;
        while (diff > 0.05f) {
            _scaleFactor = Mathf.SmoothDamp(_scaleFactor, s, ref rate, t, 10f, Time.unscaledDeltaTime);
            // Scale is the factor times the start scale, so with 1.2 a start of (2,2,1) becomes
            // (2.4,2.4,1.2).
            _transform.localScale = _initialScale * _scaleFactor;
            diff = Mathf.Abs(_scaleFactor - s);
            yield return null;
        }
        _scaleFactor = s;
        _transform.localScale = _scaleFactor * _initialScale;

        _scaling = false;
    }

}
