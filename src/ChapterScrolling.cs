/*
 * Runs a horizontal chapter picker: a container of 1800-unit-wide chapter pages follows one
 * tracked touch, then eases with SmoothDamp to a chosen page. Start places the container on the
 * saved chapter and fills each ChapterList with level data and lock messages. Update turns finger
 * movement into container offset and runs the easing. GoToChapter picks the target page, swaps the
 * lit dot and particle emitter, and fades the shared lock overlay. _currentChapter counts 1 to 4,
 * while isLocked, lockAnimator and GetLevelData take 0-based chapter indices; the purchase result
 * methods report in one shared result box.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChapterScrolling : MonoBehaviour
{
    /// <summary>
    /// Page width; chapter n (1-based) is centred at container x = (1 - n) * 1800, so chapter 1
    /// sits at 0 and chapter 4 at -5400.
    /// </summary>
    private const float CHAPTER_WIDTH = 1800f;

    public Purchaser purchaser;

    private Touch _touch;

    /// <summary>
    /// _scrolling means a touch is being tracked; _dragging, despite its name, means the container
    /// is easing toward _targetPos after release.
    /// </summary>
    private bool _scrolling;
    private bool _dragging;

    /// <summary>
    /// Both are armed together once a swipe passes 50 reference units; each later move right clears
    /// movingLeft and each move left clears movingRight, so a flag still set on release means the
    /// finger never turned back.
    /// </summary>
    private bool movingLeft;
    private bool movingRight;

    private int _touchId;
    /// <summary>
    /// _touchStartPos keeps the first x for the whole-swipe distance, while _startPos advances
    /// every frame to give the per-frame delta.
    /// </summary>
    private float _touchStartPos;
    private float _startPos;
    private float _velocity;
    private float _targetPos;
    private bool _goingToUnlock;
    private int _currentChapter = 1;

    [SerializeField]
    private RectTransform _container;
    [SerializeField]
    private Image[] _chapterDots;
    [SerializeField]
    private CanvasGroup _canvasGroup;

    [SerializeField]
    private List<ChapterList> chapters;

    [SerializeField]
    private UIPanel payWall;
    [SerializeField]
    private UIPanel purchasingResultBox;
    [SerializeField]
    private Text purchasingResultText;
    [SerializeField]
    private Text purchasingButtonText;
    [SerializeField]
    private UIPanel chapterReqPanel;

    /// <summary>
    /// Index 0 is the overlay faded in, and set to block raycasts, when the target chapter is
    /// locked; the other entries follow 1-based chapter numbers, one above the matching
    /// lockAnimator index.
    /// </summary>
    [SerializeField]
    private CanvasGroup[] lockOverlay = new CanvasGroup[5];

    [SerializeField]
    private Animator[] lockAnimator = new Animator[4];

    [SerializeField]
    private SpriteRenderer[] _chapterBackgrounds = new SpriteRenderer[4];

    [SerializeField]
    private ParticleSystem[] _chapterParticles = new ParticleSystem[4];

    /// <summary>
    /// Kept so GoToChapter can stop a lock overlay fade or dot brightening that is still running
    /// before it starts a new one.
    /// </summary>
    private Coroutine alphaCoroutine;
    private Coroutine leafCoroutine;

    /// <summary>
    /// A chapter (0-based) is locked while its index is past the last unlocked chapter.
    /// </summary>
    private bool isLocked(int index)
    {
        return index > LevelManager.Instance.lastUnlockedChapter;
    }

    private void Start()
    {
        _currentChapter = LevelManager.Instance.currentChapter;

        // Without the full game the picker opens on chapter 1 whatever chapter was saved.
        if (!GameManager.Instance.fullGame)
            _currentChapter = 1;

        _container.anchoredPosition = new Vector2(CHAPTER_WIDTH - (_currentChapter * CHAPTER_WIDTH), _container.anchoredPosition.y);

        var emission = _chapterParticles[_currentChapter - 1].emission;
        emission.enabled = true;

        // Background alpha falls linearly with its page's distance from centre: at x = -900,
        // halfway between chapters 1 and 2, backgrounds 0 and 1 get 0.5 and the rest get 0.
        for (int i = 0; i < 4; i++)
            _chapterBackgrounds[i].color = new Color(1, 1, 1, Mathf.Clamp01(1 - Mathf.Abs(_container.anchoredPosition.x + (i * CHAPTER_WIDTH)) / CHAPTER_WIDTH));

        _chapterDots[0].color = new Color(_chapterDots[0].color.r, _chapterDots[0].color.g, _chapterDots[0].color.b, 100f / 255f);
        _chapterDots[_currentChapter - 1].color = new Color(_chapterDots[_currentChapter - 1].color.r, _chapterDots[_currentChapter - 1].color.g, _chapterDots[_currentChapter - 1].color.b, 1);

        for (int i = 0; i < chapters.Count; i++)
        {

            for (int j = 0; j < chapters[i].length; j++)
            {
                chapters[i].SetLevelData(j, LevelManager.Instance.GetLevelData(i, j));
            }

            // Only chapters 2 to 4 carry locks; for loop index i they are 0-based chapter i + 1,
            // overlay i + 2 and animator i + 1.
            if (i < 3)
            {
                if (isLocked(i + 1))
                {
                    lockOverlay[i + 2].alpha = 1;
                    lockAnimator[i + 1].SetTrigger("Lock");


                    Text[] lockText = lockOverlay[i + 2].GetComponentsInChildren<Text>();

                    // The message comes from the objective count against GetChapterRequirement(i)
                    // and whether level 13 of chapter i is completed: requirement 30, 25 done and
                    // that level complete gives "Complete 5 more objectives".
                    if (LevelManager.Instance.objectivesDone >= LevelManager.Instance.GetChapterRequirement(i))
                    {
                        lockText[0].text = "Finish chapter " + (i + 1) + " to unlock this chapter";
                    }
                    else if (LevelManager.Instance.GetLevelData(i, 13).isCompleted)
                    {
                        lockText[0].text = "Complete " + (LevelManager.Instance.GetChapterRequirement(i) - LevelManager.Instance.objectivesDone) + " more objectives to unlock this chapter";
                    }
                    else
                    {
                        lockText[0].text = "Finish chapter " + (i + 1) + " and Complete " + (LevelManager.Instance.GetChapterRequirement(i) - LevelManager.Instance.objectivesDone) + " more objectives to unlock this chapter";
                    }


                }
                else
                {
                    lockOverlay[i + 2].alpha = 0;
                }
            }
        }

        // The requirement tied to chapter index 3 is shown in its own panel once that chapter's
        // level 13 is completed while objectives are still short.
        if (LevelManager.Instance.objectivesDone < LevelManager.Instance.GetChapterRequirement(3) && LevelManager.Instance.GetLevelData(3, 13).isCompleted)
        {
            chapterReqPanel.Show();
            chapterReqPanel.GetComponentInChildren<Text>().text = "Complete " + (LevelManager.Instance.GetChapterRequirement(3) - LevelManager.Instance.objectivesDone) + " more objectives";
        }
    }

    private void Update()
    {
        // Only one finger drives the picker: the first touch that begins while idle is followed by
        // its fingerId until it ends.
        for (int i = 0; i < Input.touchCount; i++)
        {
            _touch = Input.GetTouch(i);

            if (!_scrolling)
            {
                if (_touch.phase == TouchPhase.Began)
                {
                    _scrolling = true;
                    _dragging = false;
                    movingLeft = false;
                    movingRight = false;

                    _touchId = _touch.fingerId;
                    _startPos = _touch.position.x;
                    _touchStartPos = _touch.position.x;
                }
            }
            else
            {
                if (_touch.fingerId == _touchId)
                {
                    if (_touch.phase == TouchPhase.Moved)
                    {
                        if (_canvasGroup.interactable)
                        {
                            // Distances are scaled to a 1920-wide reference; past 50 units the
                            // canvas stops taking input so buttons under the finger do not fire,
                            // and both direction flags are armed once.
                            if (((Mathf.Abs(_touch.position.x - _touchStartPos)) / Screen.width) * 1920 > 50f)
                            {
                                _canvasGroup.interactable = false;
                                movingLeft = true;
                                movingRight = true;
                            }
                        }
                        float diff = _touch.position.x - _startPos;

                        diff = (diff / Screen.width) * 1920;

                        if (diff > 0)
                            movingLeft = false;

                        if (diff < 0)
                            movingRight = false;

                        _startPos = _touch.position.x;

                        // Rubber band past either end: the move is halved for every 180 units of
                        // overshoot, so 20 units at 180 past becomes 10, and at 360 past becomes
                        // 5.
                        if (_container.anchoredPosition.x > 0)
                            diff = diff / Mathf.Pow(2, _container.anchoredPosition.x / 180f);

                        if (_container.anchoredPosition.x < -(CHAPTER_WIDTH * 3))
                            diff = diff / Mathf.Pow(2, (-(CHAPTER_WIDTH * 3) - _container.anchoredPosition.x) / 180f);

                        _container.anchoredPosition = _container.anchoredPosition + new Vector2(diff, 0);
                        _velocity = diff / Time.unscaledDeltaTime;

                        var emission = _chapterParticles[_currentChapter - 1].emission;
                        emission.enabled = false;

                        for (int j = 0; j < 4; j++)
                            _chapterBackgrounds[j].color = new Color(1, 1, 1, Mathf.Clamp01(1 - Mathf.Abs(_container.anchoredPosition.x + (j * CHAPTER_WIDTH)) / CHAPTER_WIDTH));
                    }

                    if (_touch.phase == TouchPhase.Ended || _touch.phase == TouchPhase.Canceled)
                    {
                        _canvasGroup.interactable = true;
                        // A swipe that kept one direction changes chapter past 20 units, one that
                        // turned back needs 200, and anything else snaps back; e.g. a steady
                        // 150-unit swipe left goes to the next chapter.
                        float diff = ((_touch.position.x - _touchStartPos) / Screen.width) * 1920;
                        if (movingRight && diff > 20f)
                        {
                            GoToChapter(_currentChapter - 1);
                        }
                        else if (movingLeft && diff < -20f)
                        {
                            GoToChapter(_currentChapter + 1);
                        }
                        else if (diff < -200f)
                        {
                            GoToChapter(_currentChapter + 1);
                        }
                        else if (diff > 200f)
                        {
                            GoToChapter(_currentChapter - 1);
                        }
                        else
                        {
                            GoToChapter(_currentChapter);
                        }

                    }
                }
            }
        }

        if (_dragging)
        {
            // Eases with a 0.2 s smooth time starting from the release velocity, with a 1000000
            // speed cap, on unscaled time.
            float newX = Mathf.SmoothDamp(_container.anchoredPosition.x, _targetPos, ref _velocity, 0.2f, 1000000f, Time.unscaledDeltaTime);
            _container.anchoredPosition = new Vector2(newX, _container.anchoredPosition.y);

            // This position equals _targetPos; within 1 unit the container is set exactly onto it
            // and the chapter's particles restart.
            if (Mathf.Abs(newX - (1 - _currentChapter) * CHAPTER_WIDTH) < 1)
            {
                _container.anchoredPosition = new Vector2(_targetPos, _container.anchoredPosition.y);
                _dragging = false;

                var emission = _chapterParticles[_currentChapter - 1].emission;
                emission.enabled = true;
            }

            for (int i = 0; i < 4; i++)
                _chapterBackgrounds[i].color = new Color(1, 1, 1, Mathf.Clamp01(1 - Mathf.Abs(_container.anchoredPosition.x + (i * CHAPTER_WIDTH)) / CHAPTER_WIDTH));
        }

    }

    /// <summary>
    /// Clamps to 1 to 4, so swiping past an end returns to the end page; calling it with the
    /// current chapter is how a short swipe snaps back, leaving the dots unchanged.
    /// </summary>
    public void GoToChapter(int index)
    {
        if (index > 4)
            index = 4;
        if (index < 1)
            index = 1;

        if (index != _currentChapter)
        {
            if (leafCoroutine != null)
                StopCoroutine(leafCoroutine);

            StartCoroutine(ImageTransitionAlpha(_chapterDots[_currentChapter - 1], 100f / 255f, 0.15f));

            // Switched off before _currentChapter changes so the old chapter's emitter is the one
            // stopped.
            var emission = _chapterParticles[_currentChapter - 1].emission;
            emission.enabled = false;

            _currentChapter = index;
            leafCoroutine = StartCoroutine(ImageTransitionAlpha(_chapterDots[_currentChapter - 1], 1f, 0.15f));
        }

        // Clearing _scrolling lets a new touch start a swipe even while the ease is still running.
        _dragging = true;
        _scrolling = false;

        // Chapter 1 never shows the lock overlay; for the others it fades in and blocks raycasts
        // while the chapter is locked, replacing any fade still running.
        if (_currentChapter == 1 || !isLocked(_currentChapter - 1))
        {
            if (alphaCoroutine != null)
                StopCoroutine(alphaCoroutine);

            lockOverlay[0].blocksRaycasts = false;
            alphaCoroutine = StartCoroutine(TransitionAlpha(0, 0.2f));
        }
        else
        {
            if (alphaCoroutine != null)
                StopCoroutine(alphaCoroutine);

            lockOverlay[0].blocksRaycasts = true;
            alphaCoroutine = StartCoroutine(TransitionAlpha(1, 0.2f));
        }



        _targetPos = CHAPTER_WIDTH - (_currentChapter * CHAPTER_WIDTH);
    }

    /// <summary>
    /// Takes a 0-based chapter index: shows its overlay with all texts cleared, fires Lock, and
    /// WaitAndPlay fires Unlock two unscaled seconds later.
    /// </summary>
    public void UnlockChapter(int index)
    {
        lockOverlay[index + 1].alpha = 1;
        Text[] lockText = lockOverlay[index + 1].GetComponentsInChildren<Text>();

        foreach (Text tText in lockText)  
            tText.text = string.Empty;

        lockAnimator[index].SetTrigger("Lock");

        StartCoroutine(WaitAndPlay(index));
    }

    private IEnumerator TransitionAlpha(float targetAlpha, float transitionTime)
    {
        // At most 10 alpha units per second; the loop stops within 0.05 of the target and then
        // sets it exactly, since SmoothDamp only approaches it.
        float diff = Mathf.Abs(lockOverlay[0].alpha - targetAlpha);
        float rate = 0;
        while (diff > 0.05f)
        {
            lockOverlay[0].alpha = Mathf.SmoothDamp(lockOverlay[0].alpha, targetAlpha, ref rate, transitionTime, 10f, Time.unscaledDeltaTime);
            diff = Mathf.Abs(lockOverlay[0].alpha - targetAlpha);
            yield return null;
        }

        lockOverlay[0].alpha = targetAlpha;
    }

    /// <summary>
    /// Counts unscaled frame time, so it keeps counting when Time.timeScale is 0.
    /// </summary>
    private IEnumerator WaitForRealSeconds(float seconds)
    {
        float timePassed = 0;
        while (timePassed < seconds)
        {
            timePassed += Time.unscaledDeltaTime;

            yield return null;
        }
    }

    private IEnumerator WaitAndPlay(int index)
    {
        yield return WaitForRealSeconds(2f);
        lockAnimator[index].SetTrigger("Unlock");
    }

    public void Purchase()
    {
        purchaser.BuyNonConsumable(Purchaser.chapter_unlock_ProductIDNonConsumable);
    }

    public void PurchaseDone()
    {
        // The full game is unlocked before the pay wall is swapped for the result box;
        // Restored_Successfull follows the same order.
        GameManager.Instance.UnlockFullGame();

        payWall.Hide();
        purchasingResultText.text = "You have successfully purchased all chapters.\nThank you for the support.";
        purchasingResultBox.Show();
    }

    public void PurchaseFailed()
    {
        Debug.Log("PurchaseFailed");
        payWall.Hide();
        purchasingResultText.text = "in scrooling Something went wrong.\nPlease check your internet connection or try again later.";
        purchasingResultBox.Show();
    }

    public void Restored_Successfull()
    {
        GameManager.Instance.UnlockFullGame();

        payWall.Hide();
        purchasingResultText.text = "Your purchase is restored.";
        purchasingResultBox.Show();
    }

    /// <summary>
    /// Shows the price string stored under this PlayerPrefs key on the buy button.
    /// </summary>
    public void SetPriceTextProducts()
    {
        var chapter_Unlock_Price = PlayerPrefs.GetString("chapter_unlock_price_string");
        purchasingButtonText.text = chapter_Unlock_Price;
        
    }

    private IEnumerator ImageTransitionAlpha(Image img, float targetAlpha, float transitionTime)
    {
        float diff = Mathf.Abs(img.color.a - targetAlpha);
        float rate = 0;
        // Alpha is carried in a local and only the alpha channel is rewritten, keeping the dot's
        // RGB; it uses the same stop-and-snap rule as TransitionAlpha.
        float alpha = img.color.a;
        while (diff > 0.05f)
        {
            alpha = Mathf.SmoothDamp(alpha, targetAlpha, ref rate, transitionTime, 10f, Time.unscaledDeltaTime);
            diff = Mathf.Abs(alpha - targetAlpha);
            img.color = new Color(img.color.r, img.color.g, img.color.b, alpha);
            yield return null;
        }

        alpha = targetAlpha;
        img.color = new Color(img.color.r, img.color.g, img.color.b, alpha);
    }

}
