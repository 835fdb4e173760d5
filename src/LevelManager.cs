/*
 * Keeps the player's place in the chapter and level sequence, loads scenes and records level
 * results. Awake restores progress from DataManager's save list. That list holds one entry per
 * level, with chapters laid end to end, so GetLevelIndex turns a (chapter, level) pair into a list
 * index. Scene changes go through LoadLevel, which shows the loading overlay, loads the scene
 * asynchronously in a coroutine and then calls OnLevelLoad. OnLevelLoad calls OnLevelStart, which
 * runs again when the player reaches its start position. LevelCompleted writes objective and
 * completion results back to the save list, and flags set there and in LoadNextLevel decide
 * whether the level selection scene scrolls or unlocks a chapter after it loads.
 */
using GameAnalyticsSDK;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{

    /// <summary>
    /// Set in Awake by the first instance; any later instance destroys its own game object.
    /// </summary>
    public static LevelManager Instance { get { return instance; } }

    /// <summary>
    /// One-based chapter number, while _currentChapter is zero-based; chapter index 0 reads as 1,
    /// which the analytics checks in LoadNextLevel rely on.
    /// </summary>
    public int currentChapter { get { return _currentChapter + 1; } }
    public int lastUnlockedChapter { get { return _lastUnlockedChapter; } }
    /// <summary>
    /// Resolved from the serialized chapter table on every read, so it follows _currentChapter and
    /// _currentLevelIndex as soon as they change.
    /// </summary>
    public Level currentLevel { get { return chaptoorrss[_currentChapter].levels[_currentLevelIndex]; } }

    /// <summary>
    /// Total objectives done across all levels. Awake seeds it from the save data and
    /// LevelCompleted adds one for each newly done objective, so it stays in step without a
    /// recount.
    /// </summary>
    public int objectivesDone { get; private set; }

    public int CurrentLevelIndex { get { return _currentLevelIndex; } }
    /// <summary>
    /// Compared with the active scene name in Start and passed to LoadLevel, so it must match the
    /// scene's name exactly.
    /// </summary>
    private const string MainMenuSceneName = "Main Menu With Animate";

    // Singleton instance
    private static LevelManager instance;

    // Chapter progress
    private bool _chapterCompleted;
    /// <summary>
    /// Set in LevelCompleted when the furthest unlocked chapter's requirements are met, and
    /// consumed in OnLevelLoad once the level selection scene has loaded.
    /// </summary>
    private bool _chapterUnlocked;
    /// <summary>
    /// Index of the furthest chapter the player may enter; Awake computes it and OnLevelLoad
    /// increments it when a pending unlock is consumed.
    /// </summary>
    private int _lastUnlockedChapter;
    private int _currentChapter;
    private int _currentLevelIndex;

    [SerializeField]
    private UIPanel _loadingOverlay;

    [SerializeField]
    private InGameUI _inGameUI;

    [SerializeField]
    private LevelFinishedUI _levelFinishedUI;

    [SerializeField]
    private MusicManager _musicManager;

    /// <summary>
    /// Chapter table set in the Inspector. Its order defines the level order in the save list, and
    /// the sum of its lengths must equal the saved level count, or Awake resets all progress.
    /// </summary>
    [SerializeField]
    private Chapter[] chaptoorrss = new Chapter[4];

    /// <summary>
    /// Chapter-end scene names indexed by zero-based chapter index; LoadChapterEnd rejects any
    /// index outside this array.
    /// </summary>
    private string[] _chapterLevelNames = { "Chapter1End", "Chapter2End", "Chapter3End", "Chapter4End" };

    // Loading
    private Coroutine _loadingCoroutine;
    /// <summary>
    /// Panel that ReloadLevel shows instead of restarting when no lives are left.
    /// </summary>
    public UIPanel _adUI;
    #region Startup
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        // Reset before the scan below, which counts forward from chapter 0, level 0.
        _currentLevelIndex = 0;
        _currentChapter = 0;
        _chapterCompleted = false;
        _chapterUnlocked = false;

        // Load save data
        DataManager.LoadLevelData();

        if (DataManager.muted)
        {
            FMODUnity.RuntimeManager.GetBus("Bus:/").setVolume(0.0f);
        }

        // A missing save, or one whose level count differs from the chapter table, is replaced
        // with fresh data, so changing chapter lengths discards saved progress.
        if (DataManager.levels == null || DataManager.levels.Count != GetLevelCount())
        {
            InitializeLevelSaveData();
        }


        else  //// we want to find the level index and chapter index after loading the game
        {
            // Find first level that is not completed, that will be the current level
            for (int i = 0; i < DataManager.levels.Count; i++)
            {
                // Each completed level moves the position on by one and rolls into the next
                // chapter when the index reaches the chapter length. With 14-level chapters and
                // the first 15 levels completed, the scan ends at chapter 1, level 1.
                if (!DataManager.levels[i].isCompleted)
                {
                    break;
                }
                else
                {
                    _currentLevelIndex++;
                    if (_currentLevelIndex == chaptoorrss[_currentChapter].length)
                    {
                        if (_currentChapter < chaptoorrss.Length - 1)
                        {
                            _currentChapter++;
                            _currentLevelIndex = 0;
                        }
                        else
                        {
                            // On the last chapter the index is held at its final level, so with
                            // every level completed the position stays on the very last level.
                            _currentLevelIndex = chaptoorrss[_currentChapter].length - 1;
                        }
                    }
                }
            }
        }

        // Must run after the save data is loaded or initialized, since it reads every level's
        // objective flags.
        objectivesDone = GetCompletedObjectivesCount();

        //// if the current chapter is locked -> we have to bring the player to the previous chapter 
        if (_currentChapter > 0 && chaptoorrss[_currentChapter - 1].starsRequired > objectivesDone)
        {
            // When the previous chapter's starsRequired exceeds the stars earned, the chapter
            // reached by the scan is still locked, so the position moves back to the final level
            // of the previous chapter.
            _currentChapter = _currentChapter - 1;
            _currentLevelIndex = chaptoorrss[_currentChapter].length - 1;
        }


        _lastUnlockedChapter = _currentChapter;

        _lastUnlockedChapter = 0;

        // A chapter counts as passed when the stars earned meet its starsRequired and its level
        // with index 13 is completed; counting stops at the first chapter that fails either test,
        // or after four. With 30 stars, chapter 0 requiring 20 with level 13 done, and chapter 1
        // requiring 50, the result is 1.
        while (_lastUnlockedChapter < 4 && 
            chaptoorrss[_lastUnlockedChapter].starsRequired <= objectivesDone &&
            GetLevelData(_lastUnlockedChapter, 13).isCompleted)
        {
            _lastUnlockedChapter++;
        }
    }

    private void Start()
    {
        // if we are on the main menu, the in game úi should be disabled
        // else it should be enabled
        if (SceneManager.GetActiveScene().name != MainMenuSceneName)
        {
            _inGameUI.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Builds one save entry per level, passing true only for the first, resets firstTime and
    /// muted, and writes the result to storage at once.
    /// </summary>
    private void InitializeLevelSaveData()
    {
        DataManager.firstTime = true;
        DataManager.muted = false;
        DataManager.levels = new List<LevelSaveData>();
        DataManager.levels.Add(new LevelSaveData(true));
        for (int i = 1; i < GetLevelCount(); i++)
        {
            DataManager.levels.Add(new LevelSaveData(false));
        }
        DataManager.SaveLevelData();
    }

    /// <summary>
    /// Rebuilds the save data the same way as InitializeLevelSaveData. Then, for the first 55
    /// entries, it marks all three objectives done and unlocks the next entry, leaving not
    /// completed each level whose index leaves remainder 13 when divided by 14. The save list needs
    /// at least 56 entries for the last unlock.
    /// </summary>
    public void CHEAT()
    {
        DataManager.firstTime = false;
        DataManager.muted = false;
        DataManager.levels = new List<LevelSaveData>();
        DataManager.levels.Add(new LevelSaveData(true));
        for (int i = 1; i < GetLevelCount(); i++)
        {
            DataManager.levels.Add(new LevelSaveData(false));
        }
        for (int i = 0; i < 55; i++)
        {
            if (i % 14 != 13)
                DataManager.levels[i].isCompleted = true;
            DataManager.levels[i].isObjectiveDone[0] = true;
            DataManager.levels[i].isObjectiveDone[1] = true;
            DataManager.levels[i].isObjectiveDone[2] = true;
            DataManager.levels[i + 1].isUnlocked = true;
        }
        DataManager.SaveLevelData();

    }

    #endregion

    /// <summary>
    /// Pausing in the Waiting state is allowed only on the first level overall, save index 0. In a
    /// cutscene the scene's CutsceneSkip, if one exists, is completed and the pause menu is hidden.
    /// </summary>
    private void Update()
    {
        // Handle back button on Android

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // in game
            if (GameManager.Instance.gameState == GameState.InGame)
            {
                GameManager.Instance.PauseGame();
                _inGameUI.ShowPauseMenu();
            }
            else if (GameManager.Instance.gameState == GameState.Waiting && GetLevelIndex(_currentChapter, _currentLevelIndex) == 0)
            {
                GameManager.Instance.PauseGame();
                _inGameUI.ShowPauseMenu();
            }
            // in cut scene should go to level selection menu
            else if (GameManager.Instance.gameState == GameState.Cutscene)
            {
                CutsceneSkip skip = FindObjectOfType<CutsceneSkip>();
                if (skip)
                    skip.onCompleted();
                _inGameUI.HidePauseMenu();
            }
        }
    }
    public void HideHUD()
    {
        _inGameUI.HideHUD();
    }
    #region Level Querries

    /// <summary>
    /// An out-of-range index logs a warning and returns a new LevelSaveData that is not in
    /// DataManager.levels, so any change made to it is never saved.
    /// </summary>
    public LevelSaveData GetLevelData(int chapter, int level)
    {
        int LevelIndex = GetLevelIndex(chapter, level);
        if (LevelIndex >= 0 && LevelIndex < DataManager.levels.Count)
        {
            return DataManager.levels[GetLevelIndex(chapter, level)];
        }
        else
        {
            Debug.LogWarning("Requesting save data for level (" + chapter + "," + level + ")" +
                           "But the index (" + LevelIndex + ") is not in range (0," + DataManager.levels.Count + ")");
            return new LevelSaveData(false);
        }
    }
    public LevelSaveData GetCurrentLevelData()
    {
        return GetLevelData(_currentChapter, _currentLevelIndex);
    }

    /// <summary>
    /// Total number of levels over all chapters; used to size the save list and to check it in
    /// Awake.
    /// </summary>
    public int GetLevelCount()
    {
        int count = 0;
        for (int i = 0; i < chaptoorrss.Length; i++)
        {
            count += chaptoorrss[i].length;
        }
        return count;
    }
    public int GetChapterRequirement(int chapterIndex)
    {
        return chaptoorrss[chapterIndex].starsRequired;
    }
    /// <summary>
    /// Recounts from the save data rather than using objectivesDone: three objective flags per
    /// level, so the maximum is three times the level count.
    /// </summary>
    public int GetCompletedObjectivesCount()
    {
        int sum = 0;
        for (int i = 0; i < chaptoorrss.Length; i++)
        {
            for (int j = 0; j < chaptoorrss[i].length; j++)
            {
                for (int k = 0; k < 3; k++)
                {
                    if (GetLevelData(i, j).isObjectiveDone[k])
                    {
                        sum++;
                    }
                }
            }
        }
        return sum;
    }

    /// <summary>
    /// Adds the lengths of all earlier chapters to the level index; with 14-level chapters, chapter
    /// 2, level 3 maps to 14 + 14 + 3 = 31. The level is not checked against its chapter's length.
    /// </summary>
    public int GetLevelIndex(int chapter, int level)
    {
        int index = 0;
        for (int i = 0; i < chapter; i++)
        {
            index += chaptoorrss[i].length;
        }
        index += level;
        return index;
    }

    #endregion
    #region Scene loading
    /// <summary>
    /// Only one load runs at a time. While _loadingCoroutine is set, requests are refused and false
    /// is returned, so callers skip their state changes. LoadLevelInternal clears the field once
    /// the scene has loaded.
    /// </summary>
    private bool LoadLevel(string levelName)
    {

        if (_loadingCoroutine != null)
        {
            Debug.LogWarning("Trying to load level " + levelName + " while the game is already loading. The new load command will be ignored");
            return false;
        }

        _loadingOverlay.Show();
        _loadingCoroutine = StartCoroutine(LoadLevelInternal(levelName));
        return true;
    }

    /// <summary>
    /// Plays the chapter-end scene for a zero-based chapter index and sets the Cutscene state, so
    /// OnLevelLoad skips its level-selection step for this load.
    /// </summary>
    public void LoadChapterEnd(int chapterIndex)
    {
        if (chapterIndex < 0 || chapterIndex >= _chapterLevelNames.Length)
        {
            Debug.LogWarning("LoadChapterEnd called with chapterIndex " + chapterIndex + " which is not in range (0," + _chapterLevelNames.Length + ")");
            return;
        }
        if (LoadLevel(_chapterLevelNames[chapterIndex]))
        {
            GameManager.Instance.ResumeGame();
            GameManager.Instance.gameState = GameState.Cutscene;
            _inGameUI.HideHUD();
            _inGameUI.HidePauseMenu();
            _levelFinishedUI.HideMenu();
            _musicManager.ChangeMusic();
        }
    }

    /// <summary>
    /// The LevelSelection state set here is what OnLevelLoad checks before it scrolls to or unlocks
    /// a chapter.
    /// </summary>
    public void LoadLevelSelectionMenu()
    {
        if (LoadLevel("Level Selection"))
        {
            GameManager.Instance.gameState = GameState.LevelSelection;
            _inGameUI.HideHUD();
            _inGameUI.HidePauseMenu();
            _levelFinishedUI.HideMenu();
            _musicManager.ChangeMusic();
        }
    }

    public void LoadMainMenu()
    {
        if (LoadLevel(MainMenuSceneName))
        {
            GameManager.Instance.gameState = GameState.MainMenu;
            _inGameUI.HideHUD();
            _inGameUI.HidePauseMenu();
            _levelFinishedUI.HideMenu();
        }
    }

    /// <summary>
    /// The player state update runs on the scene still loaded, before the asynchronous load
    /// replaces it. The chapter and level change only when the load is accepted, so currentLevel
    /// already names the new level for the analytics call.
    /// </summary>
    public void LoadLevelFromChapter(int chapter, int level)
    {
        if (LoadLevel(chaptoorrss[chapter].levels[level].sceneName))
        {
            if (GameObject.FindGameObjectWithTag("Player"))
            {
                GameObject.FindGameObjectWithTag("Player").GetComponent<CharacterController2D_01>().State
                           .DeadOrReachToExit_UpdateStates();
            }
            GameManager.Instance.gameState = GameState.Waiting;

            _currentChapter = chapter;
            _currentLevelIndex = level;
            _musicManager.ChangeMusic();
            _inGameUI.HidePauseMenu();
            AnalyticsManager.Instance.OnLevelStart(currentLevel.sceneName);
        }

    }

    /// <summary>
    /// Waits one real-time second before scrolling, so it also works while the game is paused;
    /// chapter is zero-based here and is passed to GoToChapter plus one.
    /// </summary>
    private IEnumerator GoToChapter(int chapter, bool unlocked)
    {
        GameObject chapterScrollGameObject = GameObject.Find("Chapters");
        if (chapterScrollGameObject != null)
        {
            ChapterScrolling chapterScrolling = chapterScrollGameObject.GetComponent<ChapterScrolling>();
            if (chapterScrolling != null)
            {
                if (unlocked)
                {
                    chapterScrolling.UnlockChapter(chapter);
                }

                yield return WaitForRealSeconds(1f);
                chapterScrolling.GoToChapter(chapter + 1);
            }
            else
            {
                Debug.LogWarning("Chapters has no matching component");
            }
        }
        else
        {
            Debug.LogWarning("Chapters game object not found");
        }
    }
    #endregion
    #region Loading

    /// <summary>
    /// Waits for seconds scaled by unscaledTime, so it will pass correctly also when Time.scale is 0.
    /// </summary>
    private IEnumerator WaitForRealSeconds(float seconds)
    {
        float timePassed = 0;
        // Ends on the first frame where the summed unscaled time reaches the target, so it can run
        // over by up to one frame.
        while (timePassed < seconds)
        {
            timePassed += Time.unscaledDeltaTime;
            yield return null;
        }
    }

    private IEnumerator LoadLevelInternal(string levelName)
    {
        // Wait for fade overlay to fade in
        yield return WaitForRealSeconds(0.4f);

        // Load level async
        AsyncOperation op = SceneManager.LoadSceneAsync(levelName);

        // Wait while loading level
        while (!op.isDone)
        {
            yield return null;
        }

        // Cleared before OnLevelLoad runs, so LoadLevel accepts new requests from this point on.
        _loadingCoroutine = null;

        OnLevelLoad();

    }

    /// <summary>
    /// Restarts the current level in place, without reloading its scene, by resetting the tutorial,
    /// key, player and exit; only the first level of the first chapter is also loaded again as a
    /// scene. With no lives left, the ad panel is shown instead. A true fail argument also reports
    /// the restart to analytics as a replay.
    /// </summary>
    public void ReloadLevel(bool fail)
    {
        if (DataManager.LivesCount > 0)
        {

            if (_currentChapter == 0 && _currentLevelIndex == 0)
            {
                LoadLevelFromChapter(0, 0);
            }

            GameObject tutorialLevel = GameObject.FindGameObjectWithTag("Tutorial");

            if (tutorialLevel)
            {
                tutorialLevel.GetComponent<TutorialController>().Reset();
                // The tutorial stays disabled until OnLevelStart enables it again after the player
                // arrives.
                tutorialLevel.GetComponent<TutorialController>().enabled = false;
            }

            GameObject key = GameObject.FindGameObjectWithTag("Key");

            if (key)
            {
                key.GetComponent<Key>().Reset();
            }

            GameManager.Instance.ResumeGame();
            _levelFinishedUI.HideMenu();
            _inGameUI.HideHUD();

            // Reset player
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if (player)
            {
                // Fix player getting stuck in appear state
                player.GetComponentInChildren<SpriteRenderer>().enabled = true;

                // Removing all listeners before adding OnLevelStart keeps repeated restarts from
                // registering it more than once.
                player.GetComponent<PlayerVFX>().onReachedDestination.RemoveAllListeners();
                player.GetComponent<PlayerVFX>().onReachedDestination.AddListener(OnLevelStart);
                PlayerVFX playerVFX = player.GetComponent<PlayerVFX>();
                playerVFX.GoBackToStart();

                // Adjust appear animation speed to be equal to the travelDuration
                Animator animator = playerVFX.GetComponent<CharacterController2D_01>().CharacterPhysics2D.Level.GetComponent<Animator>();
                AnimatorStateInfo animatorStateInfo = animator.GetCurrentAnimatorStateInfo(0);
                AnimatorClipInfo[] animatorClipInfo = animator.GetCurrentAnimatorClipInfo(0);

                // clipLength is the time already played in the current loop, and the multiplier
                // plays the rest within the player's travel time. For a 2 s clip at normalizedTime
                // 1.25, with travelDuration 0.5 and speed 1: 0.5 s played, 1.5 s left, multiplier
                // 3. OnLevelStart sets it back to 1.
                float clipLength = animatorClipInfo[0].clip.length * (animatorStateInfo.normalizedTime - Mathf.Floor(animatorStateInfo.normalizedTime));
                animator.SetFloat("SpeedMultiplier", (animatorClipInfo[0].clip.length - clipLength) / playerVFX.travelDuration / animatorStateInfo.speed);
            }

            GameObject exit = GameObject.FindGameObjectWithTag("Exit");
            if (exit)
            {
                exit.GetComponent<LevelEnd>().Reset();
            }
            ///////send replay on level
            if (fail == true)
            {
                AnalyticsManager.Instance.OnLevelReplay(currentLevel.sceneName);
            }
        }
        else
        {
            Debug.Log("show ad ui");
            Debug.Log("ReloadLevel ui");
            _adUI.Show();
        }

    }

    /// <summary>
    /// At the end of a chapter it sets _chapterCompleted, then plays the chapter-end scene if this
    /// is the furthest unlocked chapter, or returns to level selection otherwise. The ChangeMusic
    /// call before LoadLevelFromChapter runs even if that load is refused.
    /// </summary>
    public void LoadNextLevel()
    {

        if (_currentLevelIndex + 1 == chaptoorrss[_currentChapter].length)
        {
            _chapterCompleted = true;
            if (_lastUnlockedChapter == _currentChapter)
            {
                LoadChapterEnd(_currentChapter);
            }
            else
            {
                LoadLevelSelectionMenu();
            }
        }
        else
        {
            _musicManager.ChangeMusic();
            LoadLevelFromChapter(_currentChapter, _currentLevelIndex + 1);
        }

        // These checks read the position after the load request, so on the first chapter they
        // report the level being entered; moving to index 1 sends step04.
        if (Instance.CurrentLevelIndex == 1 && Instance.currentChapter == 1)
        {
            AnalyticsManager.Instance.TutorialFunelSteps("step04");
        }
        else if (Instance.CurrentLevelIndex == 2 && Instance.currentChapter == 1)
        {
            AnalyticsManager.Instance.TutorialFunelSteps("step10");
        }
        else if (Instance.CurrentLevelIndex == 3 && Instance.currentChapter == 1)
        {
            AnalyticsManager.Instance.TutorialFunelSteps("step14");
        }
        else if (Instance.CurrentLevelIndex == 4 && Instance.currentChapter == 1)
        {
            AnalyticsManager.Instance.TutorialFunelSteps("step18");
        }
        else if (Instance.CurrentLevelIndex == 5 && Instance.currentChapter == 1)
        {
            AnalyticsManager.Instance.TutorialFunelSteps("step23");
        }
        else if (Instance.CurrentLevelIndex == 6 && Instance.currentChapter == 1)
        {
            AnalyticsManager.Instance.TutorialFunelSteps("step28");
        }
    }
    #endregion

    /// <summary>
    /// Called when a level is finished loading
    /// </summary>
    public void OnLevelLoad()
    {
        _inGameUI.SetCameraForCanvas();

        // Start the game
        GameManager.Instance.gameSpeed = 1;
        _loadingOverlay.Hide();

        // Start listening for objective hits
        ObjectiveTracker.Instance.OnLevelLoaded();

        // Register listener for player arriving to start position
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player)
        {
            // OnLevelStart also runs directly below, so it runs once now and again when the player
            // reaches its start position.
            player.GetComponent<PlayerVFX>().onReachedDestination.AddListener(OnLevelStart);
        }

        OnLevelStart();

        // A pending unlock raises _lastUnlockedChapter and shows that chapter being unlocked;
        // otherwise a completed chapter scrolls to the next one. Both flags are cleared only here,
        // so they carry through a chapter-end cutscene.
        if (GameManager.Instance.gameState == GameState.LevelSelection)
        {
            if (_chapterUnlocked)
            {
                _lastUnlockedChapter++;
                StartCoroutine(GoToChapter(_lastUnlockedChapter, true));
            }
            else if (_chapterCompleted)
            {
                StartCoroutine(GoToChapter(_currentChapter + 1, false));
            }

            _chapterCompleted = false;
            _chapterUnlocked = false;
        }
    }

    /// <summary>
    /// Called when a level starts, after reaching the level start position
    /// </summary>
    public void OnLevelStart()
    {
        // The HUD is shown only in the InGame state; loads made by this class leave the state at
        // Waiting or a menu state, so the HUD starts hidden.
        if (GameManager.Instance.gameState == GameState.InGame)
        {
            _inGameUI.ShowHUD();
        }
        else
        {
            _inGameUI.HideHUD();
        }

        GameObject tutorialLevel = GameObject.FindGameObjectWithTag("Tutorial");
        if (tutorialLevel)
        {
            tutorialLevel.GetComponent<TutorialController>().enabled = true;
        }

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player)
        {
            // Set spawn animation speed to be normal 1
            Animator animator = player.GetComponent<CharacterController2D_01>().CharacterPhysics2D.Level.GetComponent<Animator>();
            // Restores normal speed and restarts the spawn animation from time 0, undoing the
            // multiplier set in ReloadLevel.
            animator.SetFloat("SpeedMultiplier", 1);
            animator.Play(0, -1, 0);
        }

        ObjectiveTracker.Instance.OnLevelStarted();

        if (player)
        {
            // Input flags are cleared so actions from the previous attempt do not carry over;
            // startTime marks the start of this attempt in scaled game time.
            player.GetComponent<InputManager>().startTime = Time.time;
            player.GetComponent<InputManager>().jump = false;
            player.GetComponent<InputManager>().Double = false;
            player.GetComponent<InputManager>().changeDirection = false;
            player.GetComponent<InputManager>().Break = false;
        }
    }

    /// <summary>
    /// Called when you reached the exit of the level called by LevelEnd script attached to the exit gameobject
    /// </summary>
    public void LevelCompleted()
    {
        GameManager.Instance.PauseGame();
        _inGameUI.HidePauseMenu();
        _inGameUI.HideHUD();

        // Write the results in the UI
        int levelIndex = GetLevelIndex(_currentChapter, _currentLevelIndex);

        // True unless all three objectives were already done before this run; it feeds the results
        // summary and completedAllObjectivesInFirstTry below.
        bool isFirstObjectiveTime = !(DataManager.levels[levelIndex].isObjectiveDone[0] &&
                                    DataManager.levels[levelIndex].isObjectiveDone[1] &&
                                    DataManager.levels[levelIndex].isObjectiveDone[2]);

        bool[] done = new bool[3];
        bool[] lastDoneStates = new bool[3];
        for (int i = 0; i < 3; i++)
        {
            // Each level needs at least three entries in objectives; a null entry shows
            // placeholder text and counts as not done.
            Objective objective = currentLevel.objectives[i];

            done[i] = false;
            lastDoneStates[i] = false;

            if (objective != null)
            {

                string result = string.Empty;
                done[i] = objective.IsCompleted(ref result);

                _levelFinishedUI.SetObjectiveText(i, objective.shortDescription);
                _levelFinishedUI.SetObjectiveIcon(i, objective.icon);

                if (!DataManager.levels[levelIndex].isObjectiveDone[i])
                {
                    _levelFinishedUI.SetObjectiveNumbers(i, result);
                }
            }
            else
            {
                _levelFinishedUI.SetObjectiveText(i, "objective.description");
            }

            // Only objectives done now and not saved before add to objectivesDone, so replays
            // never count twice. With saved flags [done, not, not] and this run [not, done, done],
            // objectivesDone grows by 2 and the saved flags become all done.
            if (done[i] && !DataManager.levels[levelIndex].isObjectiveDone[i])
            {
                objectivesDone++;
            }
            // The first flag means done now or earlier; the second marks objectives newly done in
            // this run.
            _levelFinishedUI.SetObjectiveCompletion(i, done[i] || DataManager.levels[GetLevelIndex(_currentChapter, _currentLevelIndex)].isObjectiveDone[i],
                                                  done[i] && !DataManager.levels[GetLevelIndex(_currentChapter, _currentLevelIndex)].isObjectiveDone[i]);



            lastDoneStates[i] = DataManager.levels[GetLevelIndex(_currentChapter, _currentLevelIndex)].isObjectiveDone[i];
            // The OR keeps earlier successes, while lastDoneStates keeps the flags as they were
            // before this run, for analytics.
            DataManager.levels[GetLevelIndex(_currentChapter, _currentLevelIndex)].isObjectiveDone[i] |= done[i];

        }

        // These design events, like the rating prompt below, fire only on a level's first
        // completion, so both checks must run before isCompleted is set below.
        if (!DataManager.levels[GetLevelIndex(_currentChapter, _currentLevelIndex)].isCompleted)
        {
            for (int i = 0; i < 3; i++)
            {
                if (currentLevel.objectives[i] != null)
                    GameAnalytics.NewDesignEvent(currentChapter + "_" + _currentLevelIndex + " : "
                            + currentLevel.objectives[i].GaDescription + " players complete this ");
            }
        }

        //// send analytics

        AnalyticsManager.Instance.OnLevelComplete(currentLevel.sceneName, _currentChapter, _currentLevelIndex, currentLevel.objectives, done, lastDoneStates);
        if (_currentChapter == 0 && _currentLevelIndex < 6)
        {
            // Maps the first six levels of the first chapter to tutorial funnel steps by level
            // index.
            AnalyticsManager.Instance.TutorialFunelSteps(new[] { "step03", "step09", "step13", "step17", "step22", "step27" }[_currentLevelIndex]);
        }

        //// prompt for rating at the end of specific levels
        if (!DataManager.levels[levelIndex].isCompleted)
        {
            // Rating is requested at save indexes 7, 16 and 26, counted over all chapters.
            if (levelIndex == 7 || levelIndex == 16 || levelIndex == 26)
            {
                GameManager.Instance.AskForRating();
            }
        }

        DataManager.levels[levelIndex].isCompleted = true;

        // next level is unlocked (in case the next level is in next chapter)
        if (levelIndex + 1 != DataManager.levels.Count)
        {
            DataManager.levels[levelIndex + 1].isUnlocked = true;
        }
        // Saves the completion, unlock and objective flags together before the results menu is
        // shown.
        DataManager.SaveLevelData();

        // If isFirstObjectiveTime is true, and all objectives have been completed, it means the player has successfully completed all objectives
        bool completedAllObjectivesInFirstTry = isFirstObjectiveTime && DataManager.levels[levelIndex].isObjectiveDone[0]
                                                                     && DataManager.levels[levelIndex].isObjectiveDone[1]
                                                                     && DataManager.levels[levelIndex].isObjectiveDone[2];
        _levelFinishedUI.SetObjectiveState(isFirstObjectiveTime, completedAllObjectivesInFirstTry);


        //// chapter enough unlocked
        if (_lastUnlockedChapter < 4)
        {
            // Same test as in Awake, using the updated objectivesDone and level 13 of the furthest
            // unlocked chapter; _chapterUnlocked is acted on when the level selection scene next
            // loads.
            if (objectivesDone >= chaptoorrss[_lastUnlockedChapter].starsRequired && GetLevelData(_lastUnlockedChapter, 13).isCompleted)
            {
                _chapterUnlocked = true;
                _levelFinishedUI.SetChapterCompleted(true);
            }
            else
            {
                _levelFinishedUI.SetChapterCompleted(false);
            }
        }
        else
        {
            _levelFinishedUI.SetChapterCompleted(false);
        }

        _levelFinishedUI.ShowMenu();
    }
    #region Platform Events
    /// <summary>
    /// Losing focus or being paused by the operating system during play pauses the game and opens
    /// the pause menu; in any other state nothing happens.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus && GameManager.Instance.gameState == GameState.InGame)
        {
            GameManager.Instance.PauseGame();
            _inGameUI.ShowPauseMenu();
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus && GameManager.Instance.gameState == GameState.InGame)
        {
            GameManager.Instance.PauseGame();
            _inGameUI.ShowPauseMenu();
        }
    }
    #endregion
}
