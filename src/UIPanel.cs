/*
 * Fades a panel's CanvasGroup in and out over _transitionTime, using unscaled time. Show and Hide
 * act only when visibility would change, and they stop the running fade first, so the latest call
 * wins.
 */
using System.Collections;
using UnityEngine;

public class UIPanel : MonoBehaviour {
    [SerializeField] private CanvasGroup _canvasGroup;
    [SerializeField] private float _transitionTime;
    private bool _visible;

    private Coroutine coroutine;

    public bool isVisible { get { return _visible; } }

    public void Show() {
        if (!_visible) {
            if (coroutine != null) StopCoroutine(coroutine);
            coroutine = StartCoroutine(ShowInternal());
        }
    }

    public void Hide() {
        if (_visible) {
            if (coroutine != null) StopCoroutine(coroutine);
            coroutine = StartCoroutine(HideInternal());
        }
    }

    IEnumerator ShowInternal() {
        // StartCoroutine runs this up to the first yield at once, so _visible and input are set
        // before Show returns, and input stays on for the whole fade-in.
        _visible = true;
        _canvasGroup.blocksRaycasts = true;
        _canvasGroup.interactable = true;

        float diff = Mathf.Abs(_canvasGroup.alpha - 1);
        float rate = 0f;
        while (diff > 0.05f) {
            _canvasGroup.alpha = Mathf.SmoothDamp(_canvasGroup.alpha, 1, ref rate, _transitionTime, 10f, Time.unscaledDeltaTime);
            diff = Mathf.Abs(_canvasGroup.alpha - 1f);
            yield return null;
        }
        _canvasGroup.alpha = 1;
    }

    IEnumerator HideInternal() {
        _visible = false;
        float diff = Mathf.Abs(_canvasGroup.alpha);
        float rate = 0f;
        while (diff > 0.05f) {
            _canvasGroup.alpha = Mathf.SmoothDamp(_canvasGroup.alpha, 0, ref rate, _transitionTime, 10f, Time.unscaledDeltaTime);
            diff = Mathf.Abs(_canvasGroup.alpha);
            yield return null;
        }
        _canvasGroup.alpha = 0;
        // Input is cut only after the fade-out ends, so the panel still takes clicks while it
        // fades.
        _canvasGroup.blocksRaycasts = false;
        _canvasGroup.interactable = false;
    }
}
