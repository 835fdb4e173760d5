/*
 * Fade sends the player to the level selection menu; TransitionAlpha eases a given canvas group's
 * alpha and then fades _levelAndCredit in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Fadelinn : MonoBehaviour {

    [SerializeField] private CanvasGroup _canvasGroupLinnImage;
    [SerializeField] private CanvasGroup _levelAndCredit;
    public void Fade() {
        LevelManager.Instance.LoadLevelSelectionMenu();
    }

    private IEnumerator TransitionAlpha(float targetAlpha, float transitionTime, CanvasGroup _canvasGroup)
    {
        float diff = Mathf.Abs(_canvasGroup.alpha - targetAlpha);
        float rate = 0;


        while (diff > 0.05f)
        {
            _canvasGroup.alpha = Mathf.SmoothDamp(_canvasGroup.alpha, targetAlpha, ref rate, transitionTime, 10, Time.unscaledDeltaTime);
            diff = Mathf.Abs(_canvasGroup.alpha - targetAlpha);
            yield return null;
        }

        _canvasGroup.alpha = targetAlpha;

        // After a chained call finishes, _levelAndCredit is at 1, so the chain ends after one
        // extra fade.
        if (_levelAndCredit.alpha < 1) {
            StartCoroutine(TransitionAlpha(1, 0.2f, _levelAndCredit));
        }


    }

}
