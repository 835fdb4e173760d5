/*
 * Shows and hides numbered tutorial hints, where each index picks a hint sprite and its text
 * object, shown together with a shared dimming overlay. ShowTutorial and HideTutorial stop every
 * running fade, then start coroutines that ease the overlay's and the sprite's alpha toward the
 * target, while the text is switched at once. The last index shown is kept so the game's pause and
 * resume events can freeze and restart that hint's Animator. Fades use unscaled time, so they keep
 * running while the game is paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialUI : MonoBehaviour {

    [SerializeField] private CanvasGroup _overlay;
    [SerializeField] private SpriteRenderer[] _tutorialHint;
    [SerializeField] private GameObject[] _tutorialHintText;
    /// <summary>
    /// Set only by ShowTutorial; HideTutorial leaves it as it is, so pause and resume keep acting
    /// on the last hint shown.
    /// </summary>
    private int _currentIndex;

    private void Start() {
        GameManager.Instance.gamePaused.AddListener(PauseAnimation);
        GameManager.Instance.gameResumed.AddListener(ResumeAnimation);
    }

    public void PauseAnimation() {
        if (_tutorialHint[_currentIndex].gameObject.GetComponent<Animator>() != null) {
            _tutorialHint[_currentIndex].gameObject.GetComponent<Animator>().enabled = false;
        }
    }

    public void ResumeAnimation() {
        if (_tutorialHint[_currentIndex].gameObject.GetComponent<Animator>() != null) {
            _tutorialHint[_currentIndex].gameObject.GetComponent<Animator>().enabled = true;
        }
    }

    public void ShowTutorial(int index) {
        _currentIndex = index;
        // Stopping all coroutines abandons an unfinished hide, including its pending deactivation
        // of the sprite, before the new fades start.
        StopAllCoroutines();
        StartCoroutine(ShowOverlayAnimated());
        StartCoroutine(ShowSpriteAnimated(_tutorialHint[index]));
        _tutorialHintText[index].SetActive(true);
    }

    public void HideTutorial(int index) {
        StopAllCoroutines();
        StartCoroutine(HideOverlayAnimated());
        StartCoroutine(HideSpriteAnimation(_tutorialHint[index]));
        _tutorialHintText[index].SetActive(false);
    }

    IEnumerator ShowSpriteAnimated(SpriteRenderer sprite) {
        sprite.gameObject.SetActive(true);
        StartCoroutine(TransitionAlphaSprite(sprite, 1));

        if (sprite.gameObject.GetComponent<Animator>() != null) {
            sprite.gameObject.GetComponent<Animator>().enabled = true;
        }

        yield return null;
    }

    IEnumerator HideSpriteAnimation(SpriteRenderer sprite) {
        Coroutine fade = StartCoroutine(TransitionAlphaSprite(sprite, 0));
        if (sprite.gameObject.GetComponent<Animator>() != null) {
            sprite.gameObject.GetComponent<Animator>().enabled = false;
        }

        // The sprite goes inactive once its fade is done, so the fade is seen.
        yield return fade;
        sprite.gameObject.SetActive(false);

        yield return null;
    }

    IEnumerator ShowOverlayAnimated() {
        return TransitionAlpha(1);
    }

    IEnumerator HideOverlayAnimated() {
        return TransitionAlpha(0);
    }

    IEnumerator TransitionAlpha(float targetAlpha, float transitionTime = 0.1f) {
        float diff = Mathf.Abs(_overlay.alpha - targetAlpha);
        float rate = 0f;
        // SmoothDamp only approaches the target, so the loop stops within 0.05 and the alpha is
        // then set exactly; going from 0 toward 1, it ends once alpha passes 0.95.
        while (diff > 0.05f) {
            _overlay.alpha = Mathf.SmoothDamp(_overlay.alpha, targetAlpha, ref rate, transitionTime, 1000, Time.unscaledDeltaTime);
            diff = Mathf.Abs(_overlay.alpha - targetAlpha);
            yield return null;
        }
        _overlay.alpha = targetAlpha;
    }

    IEnumerator TransitionAlphaSprite(SpriteRenderer sprite, float targetAlpha) {
        float diff = Mathf.Abs(sprite.color.a - targetAlpha);
        float rate = 0f;
        while (diff > 0.05f) {
            // Uses the same easing as the overlay, with a fixed 0.1 second smooth time; only alpha
            // changes, and the sprite's RGB is kept.
            float a = Mathf.SmoothDamp(sprite.color.a, targetAlpha, ref rate, 0.1f, 1000, Time.unscaledDeltaTime);
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, a);
            diff = Mathf.Abs(a - targetAlpha);
            yield return null;
        }
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, targetAlpha);
    }

    private void OnDestroy() {
        GameManager.Instance.gamePaused.RemoveListener(PauseAnimation);
        GameManager.Instance.gameResumed.RemoveListener(ResumeAnimation);
    }
}
