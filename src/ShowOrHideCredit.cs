/*
 * Switches between the credits and the main menu. ChangeAlpha sets the game state, makes the
 * fade-in group clickable and the fade-out group not, then fades the fade-out group to zero. Only
 * after that does it fade the fade-in group to one.
 */
using UnityEngine;
using System.Collections;

public class ShowOrHideCredit : MonoBehaviour
{

    [SerializeField] private CanvasGroup _fadeInCanvasGroup;
    [SerializeField]private CanvasGroup _fadeOutCanvasGroup;

    public void ChangeAlpha(bool showCredit)
    {
        if (showCredit)
        {
            GameManager.Instance.gameState = GameState.Credit;
        }
        else
        {
            GameManager.Instance.gameState = GameState.MainMenu;
        }

        Debug.Log("ChangeAlpha alpha");
        _fadeInCanvasGroup.interactable = true;
        _fadeInCanvasGroup.blocksRaycasts = true;
        _fadeOutCanvasGroup.interactable = false;
        _fadeOutCanvasGroup.blocksRaycasts = false;
        StartCoroutine(TransitionAlpha(0.0f, 0.2f , _fadeOutCanvasGroup));
    }


    private IEnumerator TransitionAlpha(float targetAlpha, float transitionTime, CanvasGroup _canvasGroup)
    {
        float diff = Mathf.Abs(_canvasGroup.alpha - targetAlpha);
        float rate = 0.0f;

        while (diff > 0.05f)
        {
            _canvasGroup.alpha = Mathf.SmoothDamp(_canvasGroup.alpha, targetAlpha, ref rate, transitionTime, 10, (Time.unscaledDeltaTime));
            diff = Mathf.Abs(_canvasGroup.alpha - targetAlpha);
            yield return null;
        }

        _canvasGroup.alpha = targetAlpha;
        // The second fade is skipped when the fade-in group is already fully opaque, so repeated
        // calls only re-hide the other group.
        if (_fadeInCanvasGroup.alpha < 1.0f)
        {
            StartCoroutine(TransitionAlpha(1.0f, 0.2f, _fadeInCanvasGroup));
        }
    }
}
