/*
 * Drives the end-of-level panel. Callers fill up to three objective rows (text, icon and
 * completion) and choose the title and button set, then call ShowMenu. ShowMenu fades the canvas
 * group in and slides the button strip up; once the fade ends, it plays a sound and an expand
 * animation for each objective flagged as just completed. SetObjectiveCompletion stores that flag
 * in _justCompleted and ShowMenuInternal reads it, so completion must be set before ShowMenu. Each
 * of the four button handlers gives light haptics on mobile, hides the panel and hands the scene
 * change to LevelManager. Fades and slides use unscaled time, so they still animate when
 * Time.timeScale is 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using FMODUnity;

public class LevelFinishedUI : MonoBehaviour
{
    [SerializeField] private CanvasGroup _canvasGroup;
    [SerializeField] private RectTransform _buttons;
    [SerializeField] private GameObject _regularButtons;
    [SerializeField] private GameObject _endChapterButton;
    [SerializeField] private Text _titleText;

    [SerializeField] private Text[] _objectiveTexts;
    [SerializeField] private Image[] _objectiveStars;
   [SerializeField]  private Image[] _objectiveIcons;
    [SerializeField] private Text[] _objectiveTextsNumbers;
    [SerializeField] private Animator[] _objectiveDoneAnimation;
    [SerializeField] private Animator _objectivesAnimation;
    [SerializeField] private Animator _maskAnimation;

    [SerializeField] private Color _objectiveStarColorNotDone;
    [SerializeField] private Color _objectiveStarColorDone;
    [SerializeField] private Sprite _objectiveOnSprite;
   [SerializeField]  private Sprite _objectiveOffSprite;
    [SerializeField] private Font _bold;
    [SerializeField] private Font _light;

    [EventRef]
    public string ObjectiveDone;

    /// <summary>
    /// Flags written by SetObjectiveCompletion and read by ShowMenuInternal; with three entries,
    /// only objective indices 0 to 2 are valid.
    /// </summary>
    private bool[] _justCompleted = new bool[3];

    public void GotoMainMenu()
    {
        // The same haptic call is used on both iOS and Android.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            IOSNative.StartHapticFeedback(HapticFeedbackTypes.LIGHT);
        }
        HideMenu();
        // HideMenu only starts the fade coroutine and returns at once, so this load is requested
        // right away rather than after the fade.
        LevelManager.Instance.LoadLevelSelectionMenu();
    }
    public void GotoChapterEnd()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            IOSNative.StartHapticFeedback(HapticFeedbackTypes.LIGHT);
        }
        HideMenu();
        // The chapter passed is LevelManager's lastUnlockedChapter.
        LevelManager.Instance.LoadChapterEnd(LevelManager.Instance.lastUnlockedChapter);
    }
    public void Replay()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            IOSNative.StartHapticFeedback(HapticFeedbackTypes.LIGHT);
        }
        HideMenu();
        LevelManager.Instance.ReloadLevel(false);
        Debug.Log("replay in finish");
    }

    public void NextLevel()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            IOSNative.StartHapticFeedback(HapticFeedbackTypes.LIGHT);
        }
        HideMenu();
        LevelManager.Instance.LoadNextLevel();
    }

    public void SetObjectiveText(int index, string text)
    {
        _objectiveTexts[index].text = text;
    }

    public void SetObjectiveNumbers(int index, string text)
    {
        // Appends two spaces and the numbers to whatever text is already set, so it must follow
        // SetObjectiveText; for example "Collect" and "3/5" give "Collect  3/5", and a second call
        // appends again.
        _objectiveTexts[index].text += "  " + text;
    }

    public void SetChapterCompleted(bool completed)
    {
        _regularButtons.SetActive(!completed);
        _endChapterButton.SetActive(completed);
        // A completed chapter shows "Chapter Complete" when CurrentLevelIndex % 14 is 13 (index 27
        // gives 13) and "Chapter Unlocked" otherwise (index 20 gives 6); an uncompleted one shows
        // "Level Complete!".
        _titleText.text = completed ? (LevelManager.Instance.CurrentLevelIndex % 14 == 13 ? "Chapter Complete" : "Chapter Unlocked") : "Level Complete!";
    }

    public void SetObjectiveCompletion(int index, bool completed, bool justCompleted)
    {
        // All three visuals are reset to the not-done look first, so a reused row keeps nothing
        // from an earlier call; the completed branch then overrides them.
        _objectiveStars[index].sprite = _objectiveOffSprite;
        _objectiveTexts[index].font = _light;
        _objectiveIcons[index].color = _objectiveStarColorNotDone;
        _justCompleted[index] = justCompleted;
        if (completed)
        {
            _objectiveTexts[index].font = _bold;
            _objectiveStars[index].sprite = _objectiveOnSprite;
            // A just-completed objective keeps the not-done icon tint here; ShowMenuInternal later
            // fades only that icon's alpha to 1 and plays its expand animation.
            if (!justCompleted)
            {
                _objectiveIcons[index].color = _objectiveStarColorDone;
            }
        }
    }

    public void SetObjectiveIcon(int index, Sprite icon)
    {
        _objectiveIcons[index].sprite = icon;
    }

    /// <summary>
    /// Already takes precedence over just, so passing true for both fires Skip.
    /// </summary>
    public void SetObjectiveState(bool already, bool just)
    {
        if (already)
        {
            _objectivesAnimation.SetTrigger("Skip");
        }
        else if (just)
        {
            _objectivesAnimation.SetTrigger("Play");
        }
        else
        {
            _objectivesAnimation.SetTrigger("Reset");
        }
    }

    public void ShowMenu()
    {
        _canvasGroup.interactable = true;
        _canvasGroup.blocksRaycasts = true;
        // Stops every coroutine on this behaviour, including a running hide or icon fade, so two
        // transitions never write alpha or position at the same time.
        StopAllCoroutines();
        StartCoroutine(ShowMenuInternal());
    }

    public void HideMenu()
    {
        _canvasGroup.interactable = false;
        _canvasGroup.blocksRaycasts = false;
        StopAllCoroutines();
        StartCoroutine(HideMenuInternal());
    }

    /// <summary>
    /// The mask, the button slide and the canvas fade start together; the objective effects wait
    /// until the nested fade coroutine finishes.
    /// </summary>
    private IEnumerator ShowMenuInternal()
    {
        _maskAnimation.SetTrigger("Expand");
        // -13 is the shown anchored y of the button strip; HideMenuInternal slides it to -460.
        StartCoroutine(Slide(_buttons, -13.0f, 0.2f));
        yield return TransitionAlpha(1.0f, 0.2f);
        for (int i = 0; i < 3; i++)
        {
            if (_justCompleted[i])
            {
                StartCoroutine(TransitionAlpha(i, 1.0f, 0.1f));
                // One sound per just-completed objective, all played in the same frame.
                RuntimeManager.PlayOneShot(ObjectiveDone, transform.position);
                _objectiveDoneAnimation[i].SetTrigger("Expand");
            }
        }
    }

    private IEnumerator HideMenuInternal()
    {
        StartCoroutine(Slide(_buttons, -460.0f, 0.2f));
        yield return TransitionAlpha(0.0f, 0.2f);
    }

    /// <summary>
    /// Eases the anchored y toward targetOffset with SmoothDamp until it is within 0.05, then snaps
    /// exactly; x is set to 0 on every step.
    /// </summary>
    private IEnumerator Slide(RectTransform trans, float targetOffset, float transitionTime)
    {
        float diff = Mathf.Abs(trans.anchoredPosition.y - targetOffset);
        float rate = 0.0f;

        while (diff > 0.05f)
        {
            // Unscaled delta keeps the slide moving when Time.timeScale is 0.
            float y = Mathf.SmoothDamp(trans.anchoredPosition.y, targetOffset, ref rate, transitionTime, 10000, (Time.unscaledDeltaTime));
            trans.anchoredPosition = new Vector2(0.0f, y);
            diff = Mathf.Abs(y - targetOffset);
            yield return null;
        }

        trans.anchoredPosition = new Vector2(0.0f, targetOffset);
    }
    /// <summary>
    /// Uses the same ease-then-snap pattern as Slide for the whole panel's alpha; going from 0 to
    /// 1, it loops until alpha passes 0.95 and then sets it to 1.
    /// </summary>
    private IEnumerator TransitionAlpha(float targetAlpha, float transitionTime)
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
    }
    /// <summary>
    /// Fades one objective icon's alpha. temp is a copy of the Color struct, so RGB stays fixed
    /// while only alpha is changed and written back each frame.
    /// </summary>
    private IEnumerator TransitionAlpha(int index, float targetAlpha, float transitionTime)
    {
        float diff = Mathf.Abs(_objectiveIcons[index].color.a - targetAlpha);
        float rate = 0.0f;
        Color temp = _objectiveIcons[index].color;
        while (diff > 0.05f)
        {
            temp.a = Mathf.SmoothDamp(temp.a, targetAlpha, ref rate, transitionTime, 1000, (Time.unscaledDeltaTime));
            _objectiveIcons[index].color = temp;
            diff = Mathf.Abs(temp.a - targetAlpha);
            yield return null;
        }
        temp.a = targetAlpha;
        _objectiveIcons[index].color = temp;
    }
}
