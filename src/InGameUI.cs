/*
 * Drives the in-level pause menu, HUD and replay button. Each is a CanvasGroup whose interactable
 * flag doubles as its shown state, so Show and Hide calls return early when nothing would change.
 * Showing or hiding slides the element vertically and, for the pause menu, also fades it, first
 * stopping the previous coroutine for that element. Pause, Resume, GotoMainMenu and Replay combine
 * these with GameManager, LifeManager and LevelManager calls; all animation runs on unscaled time,
 * whatever Time.timeScale is.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InGameUI : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup _pauseMenu;
    [SerializeField]
    private CanvasGroup _pauseMenuButtons;
    [SerializeField]
    private CanvasGroup _HUD;
    [SerializeField]
    private CanvasGroup _replayButton;

    [SerializeField]
    private Image[] _pauseMenuObjectives;
    [SerializeField]
    private Image[] _pauseMenuObjectiveIcons;
    [SerializeField]
    private Sprite _objectiveOnSprite;
    [SerializeField]
    private Sprite _objectiveOffSprite;

    private Coroutine pauseFadeCoroutine;
    private Coroutine pauseSlideCoroutine;
    private Coroutine hudSlideCoroutine;
    private Coroutine replaySlideCoroutine;

    // Use this for initialization
    void Start()
    {
        // The HUD returns whenever GameManager raises gameResumed; ShowHUD returns early if it is
        // already shown.
        GameManager.Instance.gameResumed.AddListener(ShowHUD);
    }

    public void SetCameraForCanvas()
    {
        GetComponent<Canvas>().worldCamera = Camera.main;
    }

    public void Pause()
    {
        // Light haptic feedback is requested only on iPhone and macOS players.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
            IOSNative.StartHapticFeedback(HapticFeedbackTypes.LIGHT);
        GameManager.Instance.PauseGame();
        HideHUD();
        ShowPauseMenu();
    }

    public void Resume()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
            IOSNative.StartHapticFeedback(HapticFeedbackTypes.LIGHT);
        HidePauseMenu();
        ShowHUD();
        GameManager.Instance.ResumeGame();
    }

    public void GotoMainMenu()
    {

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
            IOSNative.StartHapticFeedback(HapticFeedbackTypes.LIGHT);
        HideHUD();
        HidePauseMenu();
        // Leaving mid-level costs a life, as does Replay.
        LifeManager.Instance.LostLife();
        LevelManager.Instance.LoadLevelSelectionMenu();
    }

    public void Replay()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
            IOSNative.StartHapticFeedback(HapticFeedbackTypes.LIGHT);
         ShowHUD();
        HidePauseMenu();
        LifeManager.Instance.LostLife();
        LevelManager.Instance.ReloadLevel(true);
 
    }

    public void ShowPauseMenu()
    {
        // interactable is the menu's shown flag; without this check a second call while open would
        // restart both animations.
        if (_pauseMenu.interactable)
            return;

        // Objective rows are refreshed on every open from the saved done flags and the current
        // level's objective data.
        LevelSaveData levelData = LevelManager.Instance.GetCurrentLevelData();

        // Each level has three done flags; an empty objective slot leaves its text and icon as they are.
        for (int i = 0; i < 3; i++)
        {
            _pauseMenuObjectives[i].sprite = levelData.isObjectiveDone[i] ? _objectiveOnSprite : _objectiveOffSprite;
            if (LevelManager.Instance.currentLevel.objectives[i] == null)
                continue;
            _pauseMenuObjectives[i].GetComponentInChildren<Text>().text = LevelManager.Instance.currentLevel.objectives[i].description;

            _pauseMenuObjectiveIcons[i].sprite = LevelManager.Instance.currentLevel.objectives[i].icon;
        }

        // Set before the animations start, so another ShowPauseMenu call during the slide returns
        // early.
        _pauseMenu.interactable = true;
        _pauseMenu.blocksRaycasts = true;

        if (pauseSlideCoroutine != null)
            StopCoroutine(pauseSlideCoroutine);

        // The buttons slide to y = -13 when shown and to -460 when hidden, over 0.2 s.
        pauseSlideCoroutine = StartCoroutine(Slide(_pauseMenuButtons.GetComponent<RectTransform>(), -13f, 0.2f));

        if (pauseFadeCoroutine != null)
            StopCoroutine(pauseFadeCoroutine);

        pauseFadeCoroutine = StartCoroutine(ShowPauseInternal());
    }

    public void HidePauseMenu()
    {
        if (!_pauseMenu.interactable)
            return;

        _pauseMenu.interactable = false;
        _pauseMenu.blocksRaycasts = false;


        if (pauseSlideCoroutine != null)
            StopCoroutine(pauseSlideCoroutine);

        pauseSlideCoroutine = StartCoroutine(Slide(_pauseMenuButtons.GetComponent<RectTransform>(), -460f, 0.2f));

        if (pauseFadeCoroutine != null)
            StopCoroutine(pauseFadeCoroutine);

        pauseFadeCoroutine = StartCoroutine(HidePauseInternal());
    }

    public void HideReplayButton()
    {
        if (!_replayButton.interactable)
            return;

        if (replaySlideCoroutine != null)
            StopCoroutine(replaySlideCoroutine);

        // Moves to y = 80 to hide; ShowReplayButton brings it back to -100, both over 0.1 s.
        replaySlideCoroutine = StartCoroutine(Slide(_replayButton.GetComponent<RectTransform>(), 80f, 0.1f));

        _replayButton.interactable = false;
        _replayButton.blocksRaycasts = false;
    }

    public void ShowReplayButton()
    {
        if (_replayButton.interactable)
            return;

        if (replaySlideCoroutine != null)
            StopCoroutine(replaySlideCoroutine);

        replaySlideCoroutine = StartCoroutine(Slide(_replayButton.GetComponent<RectTransform>(), -100f, 0.1f));

        _replayButton.interactable = true;
        _replayButton.blocksRaycasts = true;
    }

    public void ShowHUD()
    {
        if (_HUD.interactable)
            return;

        if (hudSlideCoroutine != null)
            StopCoroutine(hudSlideCoroutine);

        // Shown at y = 0 and hidden at y = 180, both over 0.15 s.
        hudSlideCoroutine = StartCoroutine(Slide(_HUD.GetComponent<RectTransform>(), 0f, 0.15f));

        _HUD.interactable = true;
        _HUD.blocksRaycasts = true;
    }

    public void HideHUD()
    {
        if (!_HUD.interactable)
            return;

        if (hudSlideCoroutine != null)
            StopCoroutine(hudSlideCoroutine);

        hudSlideCoroutine = StartCoroutine(Slide(_HUD.GetComponent<RectTransform>(), 180f, 0.15f));

        _HUD.interactable = false;
        _HUD.blocksRaycasts = false;
    }

    /// <summary>
    /// Fades to 0 with a 0.2 s smooth time and at most 10 alpha units per second, then sets 0
    /// exactly once within 0.05, since SmoothDamp only approaches its target.
    /// </summary>
    private IEnumerator HidePauseInternal()
    {
        float diff = Mathf.Abs(_pauseMenu.alpha);
        float rate = 0;

        while (diff > 0.05f)
        {
            _pauseMenu.alpha = Mathf.SmoothDamp(_pauseMenu.alpha, 0f, ref rate, 0.2f, 10f, Time.unscaledDeltaTime);
            diff = Mathf.Abs(_pauseMenu.alpha);
            yield return null;
        }

        _pauseMenu.alpha = 0;
    }

    private IEnumerator ShowPauseInternal()
    {
        float diff = Mathf.Abs(_pauseMenu.alpha - 1f);
        float rate = 0;

        while (diff > 0.05f)
        {
            _pauseMenu.alpha = Mathf.SmoothDamp(_pauseMenu.alpha, 1f, ref rate, 0.2f, 10f, Time.unscaledDeltaTime);
            diff = Mathf.Abs(_pauseMenu.alpha - 1f);
            yield return null;
        }

        _pauseMenu.alpha = 1;
    }

    private IEnumerator Slide(RectTransform trans , float targetOffset, float transitionTime)
    {
        float diff = Mathf.Abs(trans.anchoredPosition.y - targetOffset);
        float rate = 0;
        // Only y moves; x is held at its starting value for the whole slide.
        float constX = trans.anchoredPosition.x;

        while (diff > 0.05f)
        {
            // The 10000 units per second cap leaves the smooth time to set the pace; the loop
            // stops within 0.05 and the final assignment puts y exactly on target.
            float newY = Mathf.SmoothDamp(trans.anchoredPosition.y, targetOffset, ref rate, transitionTime, 10000f, Time.unscaledDeltaTime);
            trans.anchoredPosition = new Vector2(constX, newY);
            diff = Mathf.Abs(newY - targetOffset);
            yield return null;
        }

        trans.anchoredPosition = new Vector2(constX, targetOffset);
    }
}
