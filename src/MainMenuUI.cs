using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MainMenuUI : MonoBehaviour
{

    [SerializeField] private CanvasGroup _exitPopup;
    [SerializeField] private CanvasGroup _mainMenuCanvas;
    [SerializeField] private CanvasGroup _creditsCanvas;
    [SerializeField] private GameObject tapAnywhere;
    [SerializeField] private Animator _animator;
    [SerializeField] private Animator _cutsceneAnimator;
    [SerializeField] private Animator _playerNCutsceneAnimator;
    public bool isAnimationDone = false;
    private bool _exitMenuFadedIn = false;

    private bool firstTime;

    private bool paused;

    [SerializeField] private Canvas mainCanvas;

    void Start()
    {
        float targetAspect = 16.0f / 9.0f;
        float screenAspect = (float)Screen.width / Screen.height;
        float width = Mathf.Min(targetAspect, screenAspect) * 1080.0f;
        mainCanvas.GetComponent<RectTransform>().sizeDelta = new Vector2(width, 1080.0f);

        if (GameManager.Instance.justStarted)
        {
            _animator.enabled = true;
            GameManager.Instance.justStarted = false;
            firstTime = DataManager.firstTime;
        }
        else
            isAnimationDone = true;
    }

    public void Play()
    {
        tapAnywhere.SetActive(false);
        if (!isAnimationDone)
        {
            _animator.enabled = false;
            _mainMenuCanvas.alpha = 1.0f;
            _mainMenuCanvas.interactable = true;
            StartCoroutine(TransitionCamera());
            isAnimationDone = true;
        }
        else
        {
            AnalyticsManager.Instance.TutorialFunelSteps("step01");
            if (!_cutsceneAnimator.gameObject.activeSelf)
            {
                _animator.enabled = false;
                _cutsceneAnimator.gameObject.SetActive(true);
                _playerNCutsceneAnimator.SetTrigger("Following light");
                _mainMenuCanvas.interactable = false;
                _mainMenuCanvas.blocksRaycasts = false;
                StartCoroutine(TransitionAlpha(0.0f, 0.2f, _mainMenuCanvas));
                StartCoroutine(TransitionAlpha(0.0f, 0.2f, _creditsCanvas));
            }
            else if (!firstTime)
            {
                _playerNCutsceneAnimator.gameObject.GetComponent<cutsceneMusicManger>().StopCutsceneMusic();
                LevelManager.Instance.LoadLevelSelectionMenu();
            }
        }
        
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (_exitMenuFadedIn)
            {
                ChangeAlphaFadeOut();
            }
            else if (GameManager.Instance.gameState == GameState.Credit)
            {
                ChangeAlpha();
            }
            else
            {
                if (!isAnimationDone)
                {
                    _animator.enabled = false;
                    _mainMenuCanvas.alpha = 1.0f;
                    _mainMenuCanvas.interactable = true;
                    StartCoroutine(TransitionCamera());
                    isAnimationDone = true;
                }
                else
                {
                    _playerNCutsceneAnimator.enabled = false;
                    paused = true;
                }
                ChangeAlphaFadeIn();
                _exitMenuFadedIn = true;
            }
        }

    }

    public void ChangeAlphaFadeIn()
    {
        _exitPopup.interactable = true;
        _exitPopup.blocksRaycasts = true;
        StartCoroutine(TransitionAlpha(1.0f, 0.2f, _exitPopup));
    }
    public void ChangeAlphaFadeOut()
    {
        _exitPopup.interactable = false;
        _exitPopup.blocksRaycasts = false;
        _exitMenuFadedIn = false;
        if (paused)
        {
            _playerNCutsceneAnimator.enabled = true;
            paused = false;
        }
        StartCoroutine(TransitionAlpha(0.0f, 0.2f, _exitPopup));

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
    }
    
    public void ExitGame()
    {
        #if UNITY_EDITOR
        UnityEditor.EditorApplication.isPlaying = false;
        #else
        Application.Quit();
        #endif
    }

    public void ChangeAlpha()
    {
        Debug.Log("ChangeAlpha alpha");
        GameManager.Instance.gameState = GameState.MainMenu;
        _mainMenuCanvas.interactable = true;
        _mainMenuCanvas.blocksRaycasts = true;
        _creditsCanvas.interactable = false;
        _creditsCanvas.blocksRaycasts = false;
        StartCoroutine(TransitionAlpha2CanvasGroup(0.0f, 0.2f, _creditsCanvas));
    }

    public void CrossPromotion()
    {
        Application.OpenURL("http://www.publisher.example");
    }

    private IEnumerator TransitionAlpha2CanvasGroup(float targetAlpha, float transitionTime, CanvasGroup _canvasGroup)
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
        if (_mainMenuCanvas.alpha < 1.0f)
        {
            StartCoroutine(TransitionAlpha(1.0f, 0.2f, _mainMenuCanvas));
        }
    }

    private IEnumerator TransitionCamera()
    {
        float diff = Mathf.Abs(Camera.main.transform.localPosition.y - -8.824747f);
        float rate = 0.0f;
        float y = Camera.main.transform.localPosition.y;
        while (diff > 0.05f)
        {
            y = Mathf.SmoothDamp(y, -8.824747f , ref rate, 0.2f, 10000, (Time.unscaledDeltaTime));
            diff = Mathf.Abs(y - -8.824747f);
            Camera.main.transform.localPosition = new Vector3(Camera.main.transform.localPosition.x, y, Camera.main.transform.localPosition.z);
            yield return null;
        }

        y = -8.824747f;
        Camera.main.transform.localPosition = new Vector3(Camera.main.transform.localPosition.x, y, Camera.main.transform.localPosition.z);

        diff = 2f;
        while (diff > 0.05f)
        {
            diff -= Time.unscaledDeltaTime;
            yield return null;
        }
        tapAnywhere.SetActive(true);
    }
}
