using UnityEngine;
using UnityEngine.Events;

public class GameManager : MonoBehaviour {

    void OnDestroy()
    {
        DataManager.SaveLevelData();
    }

    [SerializeField] UIPanel ratingUi;

    [SerializeField, Tooltip("iOS App ID (number), example: 1122334455")]
    string iOSAppID;

    static GameManager _instance = null;
    //initialization ---> https://docs.unity3d.com/ScriptReference/MonoBehaviour.Awake.html
    public void Awake()
    {
        //second instantiation of a singleton always occurs --> http://wiki.unity3d.com/index.php/Singleton#HereBeDragons
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
        justStarted = true;
        gameState = GameState.MainMenu;

        Application.targetFrameRate = 60;
        //disable autoSleep
        Screen.sleepTimeout = SleepTimeout.NeverSleep;


        //events
        gamePaused = new UnityEvent();
        gameResumed = new UnityEvent();

        if (PlayerPrefs.GetString("Rate") != "RATED")
        {
            PlayerPrefs.SetString("Rate", "NOT_RATED");
        }

        fullGame = DataManager.ValidatePurchase();
        
    }

    public void ToggleMute()
    {
        if (DataManager.muted)
        {
            FMODUnity.RuntimeManager.GetBus("Bus:/").setVolume(1);
        }
        else
        {
            FMODUnity.RuntimeManager.GetBus("Bus:/").setVolume(0);
        }
        DataManager.muted = !DataManager.muted;
        DataManager.SaveLevelData();
    }

    public static GameManager Instance { get { return _instance; } }

    //State

    //game paused - Events with StackOverflow trick ---> https://stackoverflow.com/questions/36779307/how-to-create-delegates-and-events-with-no-parameters-zero-arguments
    public UnityEvent gamePaused { get; private set; }
    //game resumes
    public UnityEvent gameResumed { get; private set; }
    //time.timeScale property proxy
    public float gameSpeed
    { get { return Time.timeScale; } set { Time.timeScale = value; } }
    //pause/ game state based on pause events
    public GameState gameState { get; set; }
    public bool justStarted { get; set; }
    public bool fullGame { get; private set; }

    public void UnlockFullGame()
    {
        fullGame = true;
        DataManager.SavePurchase();
    }

    #region Pause&Unpause
    //responds to ui or caller events
    public void PauseGame()
    {
        //broadcast call for background components to update their state and for ui to show pause screen
        gamePaused.Invoke();
        //stop game
        gameSpeed = 0;
        gameState = GameState.Paused;
    }
    public void ResumeGame()
    {
        gameResumed.Invoke();
        //resume game time
        gameSpeed = 1;
        gameState = GameState.InGame;
    }
    #endregion


    public void AskForRating()
    {
        if (PlayerPrefs.GetString("Rate") == "NOT_RATED")
        {
            ratingUi.Show();
        }
    }

    public void CloseRating()
    {
        ratingUi.Hide();
    }

    public void RedirectRating()
    {
        PlayerPrefs.SetString("Rate", "RATED");
#if UNITY_IOS
        Application.OpenURL("itms-apps://itunes.apple.com/app/" + iOSAppID);
#elif UNITY_ANDROID
        Application.OpenURL("market://details?id=" + Application.identifier);
#else
        Application.OpenURL("");
#endif


        ratingUi.Hide();

    }

}
