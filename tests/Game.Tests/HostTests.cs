using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The host's scenes played through its commands, as a player would.
public class HostTests : IDisposable
{
    readonly List<string> log = new List<string>();

    public HostTests()
    {
        Engine.Reset();
        Application.persistentDataPath = Directory.CreateTempSubdirectory("host").FullName;
        Application.logMessageReceived += Collect;
        Scenes.RegisterAll();
    }

    public void Dispose() => Application.logMessageReceived -= Collect;

    void Collect(string message, string stack, LogType type) => log.Add(message);

    static string Scene => SceneManager.GetActiveScene().name;
    static GameState State => GameManager.Instance.gameState;
    static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    static bool Visible(string panel) => Find<UIPanel>(panel).isVisible;

    // A returning player's save: each of the 56 levels as given, the story seen.
    static void Save(Func<int, LevelSaveData> level)
    {
        DataManager.LoadLevelData();
        DataManager.levels = Enumerable.Range(0, 56).Select(level).ToList();
        DataManager.firstTime = false;
        DataManager.SaveLevelData();
    }

    // Starts the game; a returning player's save has level 1 open and the story seen.
    static void Start(bool returning = false)
    {
        if (returning) Save(i => new LevelSaveData(i == 0));
        Scenes.Begin();
        Host.Wait(0.5f);
    }

    static void Load(Action load, float seconds = 1)
    {
        load();
        Host.Wait(seconds);
    }

    static void StartLevel(int chapter, int level)
    {
        Start();
        Load(() => LevelManager.Instance.LoadLevelFromChapter(chapter, level));
        Host.Tap();
    }

    // Waits up to the limit for the condition, frame by frame.
    static bool WaitFor(Func<bool> done, float limit = 10)
    {
        for (float t = 0; t < limit && !done(); t += 1f / 60) Host.Wait(1f / 60);
        return done();
    }

    [Fact]
    public void StartsAtTheMainMenuWithItsMusic()
    {
        Start();
        Assert.Equal(Scenes.First, Scene);
        Assert.Equal(GameState.MainMenu, State);
        Assert.Contains(log, m => m.Contains("event:/Ambient/MenuAmbient"));
        Assert.Contains("scene=Main Menu With Animate state=MainMenu lives=10", Host.State());
        Find<MusicManager>("Music Manager").MainStoryMusic();
        Assert.Contains("FMOD: stop event:/Ambient/MenuAmbient (IMMEDIATE)", log);   // the story's music replaces the menu's
    }

    [Fact]
    public void MainMenuPanelsCreditsAndMute()
    {
        Start();
        Assert.False(Host.Click("Credits"));   // the intro plays; the first tap skips it
        Host.Tap();
        Assert.True(Host.Click("Menu Settings"));
        var pressed = Find<RectTransform>("Menu Settings");
        Assert.True(pressed.localScale.x > 1);   // pressed and released: grows, then shrinks back
        Host.Wait(0.5f);
        Assert.True(Visible("Settings Panel") && !Visible("Start Panel") && !Visible("Credits Panel"));
        Host.Click("Credits");
        Host.Wait(1);
        Assert.Equal(GameState.Credit, State);
        Assert.Equal(1, Find<CanvasGroup>("Credits Screen").alpha);
        Assert.Equal(0, Find<CanvasGroup>("Main Menu").alpha);
        Host.Click("Credits Back");
        Host.Wait(1);
        Assert.Equal(GameState.MainMenu, State);
        Assert.Equal(1, pressed.localScale.x);
        Assert.True(Host.Click("Mute"));
        Assert.True(DataManager.muted);
        Assert.Equal("muted", Find<Image>("Mute").sprite.name);
        Host.Click("Mute");
        Assert.False(DataManager.muted);
        Host.Click("Credits");
        Host.Key(KeyCode.Escape);   // closes the credits; the next one asks to exit
        Host.Key(KeyCode.Escape);
        Host.Wait(1);
        Assert.Contains("Exit Popup", Host.State());
    }

    [Fact]
    public void EscapeOnTheMainMenuAsksToExitAndCostsNoLife()
    {
        Start();
        Host.Key(KeyCode.Escape);
        Host.Wait(1);
        Assert.Equal(Scenes.First, Scene);
        Assert.Equal(10, DataManager.LivesCount);
        Assert.Contains("Exit Popup", Host.State());
    }

    [Fact]
    public void TapsThroughToLevelSelection()
    {
        Start(returning: true);
        var tapAnywhere = Find<RectTransform>("Tap Anywhere");
        Host.Tap();   // its press feedback is cut short: the tap hides the button
        Host.Wait(3);
        float scale = tapAnywhere.localScale.x;
        Host.Tap();   // the story starts
        Assert.True(tapAnywhere.localScale.x > scale);   // shown again, the button still grows on a press
        Assert.Contains(log, m => m.Contains("StoryBeginCin"));
        Host.Tap();   // and is skipped
        Host.Wait(1);
        Assert.Equal("Level Selection", Scene);
        Assert.Equal(GameState.LevelSelection, State);
    }

    [Fact]
    public void LockedLevelDoesNothingAndAnOpenOneLoads()
    {
        Start(returning: true);
        Load(() => LevelManager.Instance.LoadLevelSelectionMenu());
        Assert.False(Host.Click("Level 1-2"));
        Host.Wait(1);
        Assert.Equal("Level Selection", Scene);
        var button = Find<RectTransform>("Level 1-1");
        float peak = 0;
        Assert.True(Host.Click("Level 1-1"));
        Assert.True(WaitFor(() => (peak = Math.Max(peak, button.localScale.x)) > 0 && Scene != "Level Selection"));
        Assert.True(peak > 1.35f);   // MenuLevels' pulse grows the button toward 1.5 before the level loads
        Host.Wait(0.5f);
        Assert.Equal("Phase1_Level_1", Scene);
        Assert.Equal(GameState.Waiting, State);
        Assert.Equal(new[] { "FMOD: one-shot event:/UI/Level" }, log.Where(m => m.Contains("one-shot")));   // its own sound only
    }

    // Level selection for a save with chapter 1 finished, its first levels with all three objectives done.
    static void ChapterOneFinished(int levelsWithObjectives)
    {
        Save(i => new LevelSaveData(i <= 14) { isCompleted = i < 14, isObjectiveDone = Enumerable.Repeat(i < levelsWithObjectives, 3).ToArray() });
        Start();
        Load(() => LevelManager.Instance.LoadLevelSelectionMenu());
    }

    [Fact]
    public void LevelTwoOneRunsFromItsCutsceneToItsExitWithNoInput()
    {
        ChapterOneFinished(10);
        Host.Swipe(Vector2.left);   // to chapter 2's page
        Host.Wait(1);
        Assert.True(Host.Click("Level 2-1"));
        Assert.True(WaitFor(() => Scene == "Phase2_Level_1" && Find<CanvasGroup>("Level Finished UI").interactable, 30));
        Assert.Contains(log, m => m.Contains("Progression Complete:Chapter 1:Level 0"));
    }

    [Fact]
    public void ThePulseMarksTheNextLevelOfAChapterItsObjectivesOpened()
    {
        // Chapter 1 finished with 30 objectives: chapter 2 (20 needed) is open, chapter 3 (48) is not.
        ChapterOneFinished(10);
        Assert.NotNull(GameObject.Find("Level 2-1").transform.Find("Pulse"));
    }

    [Fact]
    public void AChapterShortOfItsObjectivesStaysLocked()
    {
        ChapterOneFinished(6);   // 18 of the 20 objectives chapter 2 needs
        Assert.Equal("Complete 2 more objectives to unlock this chapter", GameObject.Find("Lock 2").GetComponentInChildren<Text>().text);
        Assert.False(Host.Click("Level 2-1"));   // off the screen while chapter 1's page is in view
        Host.Swipe(Vector2.left);
        Host.Wait(1);
        Assert.False(Host.Click("Level 2-1"));   // the lock overlay in front takes the tap
    }

    [Fact]
    public void ASecondVisitToLevelSelectionGetsThePriceAndThePurchaseAnswer()
    {
        Start(returning: true);
        Load(() => LevelManager.Instance.LoadLevelSelectionMenu());
        Load(() => LevelManager.Instance.LoadLevelSelectionMenu());
        Assert.Equal(StandInStore.Price, Find<Text>("Price").text);
        Host.Click("Unlock All Chapters");
        Host.Click("Buy");
        Host.Wait(1);
        Assert.True(Visible("Purchase Result"));
    }

    static CharacterState2D_01 Player => Find<CharacterController2D_01>("Player").State;

    // Starts the level with a tap, ends the tutorial's freeze with another, lets go of the grab platform and runs to the exit.
    static bool PlayFirstLevel()
    {
        Host.Tap();
        Assert.True(WaitFor(() => Time.timeScale == 0));
        Host.Tap();
        Assert.True(WaitFor(() => Player.NormalizedHorizontalSpeed == 0));
        Host.Key(KeyCode.G);
        return WaitFor(() => Find<CanvasGroup>("Level Finished UI").interactable);
    }

    [Fact]
    public void PlaysTheFirstLevelToItsFinishAndTheFinishButtons()
    {
        Start();
        Host.Tap();
        Host.Wait(3);
        Host.Tap();   // a first start plays the story to its end, then the first level
        Assert.True(WaitFor(() => Scene == "Phase1_Level_1"));
        Host.Wait(1);
        Assert.True(PlayFirstLevel());
        Assert.True(DataManager.levels[0].isCompleted && DataManager.levels[1].isUnlocked);
        Assert.True(DataManager.levels[0].isObjectiveDone.All(done => done));
        Assert.Equal("Level Complete!", Find<Text>("Title").text);
        Assert.Contains(log, m => m.Contains("step03_level01_reach_goal"));

        Assert.True(Host.Click("Replay Level"));
        Host.Wait(1);
        Assert.False(Find<CanvasGroup>("Level Finished UI").interactable);
        Assert.True(PlayFirstLevel());
        Assert.True(Host.Click("Next Level"));
        Host.Wait(1);
        Assert.Equal("Phase1_Level_2", Scene);
        LevelManager.Instance.LevelCompleted();   // as the exit does
        Host.Wait(0.5f);
        Assert.True(Host.Click("Level Select"));
        Host.Wait(1);
        Assert.Equal("Level Selection", Scene);
        Assert.Equal(10, DataManager.LivesCount);
    }

    [Fact]
    public void PauseResumeReplayAndBackToLevelSelection()
    {
        StartLevel(0, 7);
        Host.Wait(0.5f);
        Host.Pause();
        Assert.Equal(GameState.Paused, State);
        Assert.Equal(0, Time.timeScale);
        Host.Wait(0.5f);
        Assert.Contains("Pause Menu", Host.State());
        Host.Click("Resume");
        Assert.Equal(GameState.InGame, State);
        Host.Key(KeyCode.Escape);
        Assert.Equal(GameState.Paused, State);
        Host.Click("Restart");   // a replay costs a life
        Assert.Equal(9, DataManager.LivesCount);
        Host.Wait(1);
        Host.Key(KeyCode.Escape);
        Host.Click("Quit Level");
        Host.Wait(1);
        Assert.Equal("Level Selection", Scene);
        Assert.Equal(8, DataManager.LivesCount);
        Assert.Equal(4, log.Count(m => m == "FMOD: one-shot event:/UI/Button"));   // Tap To Start, Resume, Restart, Quit Level
    }

    [Fact]
    public void DeathsTakeLivesUntilTheAdPanelWhoseAdRestartsTheRun()
    {
        StartLevel(0, 7);
        DataManager.LivesCount = 2;
        Host.Swipe(Vector2.left);   // turned back, the player runs off the floor's start and falls out
        Assert.True(WaitFor(() => DataManager.LivesCount == 1));
        Assert.True(WaitFor(() => GameObject.Find("Player").transform.position.x > 1));   // carried back, it runs again
        Assert.False(Visible("Show ad UI"));
        Host.Swipe(Vector2.left);
        Assert.True(WaitFor(() => DataManager.LivesCount == 0));
        Host.Wait(0.5f);
        Assert.True(Visible("Show ad UI"));   // the last life lost: an ad instead of a reload
        Assert.Contains("Show ad UI", Host.State());
        Assert.True(Host.Click("Show ad UI"));   // a rewarded ad watched to its end: the run restarts with its life
        Assert.True(WaitFor(() => GameObject.Find("Player").transform.position.x > 1));
        Assert.False(Visible("Show ad UI"));
        Assert.Equal(1, DataManager.LivesCount);
    }

    [Fact]
    public void TutorialMovesEachEndTheirFreeze()
    {
        StartLevel(0, 4);   // level 5: a jump, then a double jump in the air
        var player = GameObject.Find("Player").transform;
        Assert.True(WaitFor(() => Time.timeScale == 0));
        Assert.NotNull(GameObject.Find("Hint Text 1"));
        Host.Swipe(Vector2.up);
        Assert.True(WaitFor(() => Time.timeScale == 0));
        Assert.NotNull(GameObject.Find("Hint Text 2"));
        Assert.True(player.position.y > 3);
        Host.Swipe(Vector2.up);
        Assert.True(Player.IsDoubleJumpDone);
        Assert.True(WaitFor(() => Player.Grounded));
        Assert.Equal(5.7f, player.position.y, 1);   // on the cloud
        Assert.Contains(log, m => m.Contains("step21_level05"));
    }

    [Fact]
    public void TheRunMeetsEveryLevelPiece()
    {
        StartLevel(0, 7);   // level 8: no tutorial, the exit open
        var player = GameObject.Find("Player").transform;
        var camera = Camera.main;
        Assert.True(WaitFor(() => Player.IsMovingUpSlope) && WaitFor(() => Player.IsMovingDownSlope));
        Assert.True(WaitFor(() => player.position.y > 2.5f && player.position.x < 42));   // the jump pad
        Assert.True(WaitFor(() => Player.NormalizedHorizontalSpeed == 0));   // thrown by the booster into the grab platform
        Host.Wait(1);
        Assert.Equal(6.83f, player.position.y, 2);
        Assert.Equal(6.5f, camera.orthographicSize);   // zoomed in by the trigger before the ramp
        Host.Key(KeyCode.G);
        Assert.True(WaitFor(() => Player.InverseGravity && Player.Grounded));
        Assert.Equal(4, player.position.y, 2);   // upside down under the ceiling
        Assert.True(WaitFor(() => !Player.InverseGravity && Player.Grounded));
        Assert.Equal(2, log.Count(m => m == "change gravity"));
        Assert.True(WaitFor(() => log.Contains("player enter trigger")));
        Host.Wait(1.5f);
        Assert.True(GameObject.Find("Animated Platform").transform.position == new Vector3(70, 2.75f));   // played its clip in place
        Assert.True(WaitFor(() => Find<CanvasGroup>("Level Finished UI").interactable));
        Assert.True(camera.transform.position.y > 4);   // the second camera bounds keep the view above the floor
    }

    [Fact]
    public void ChapterPagerFollowsSwipes()
    {
        Start(returning: true);
        Load(() => LevelManager.Instance.LoadLevelSelectionMenu());
        var container = Find<RectTransform>("Chapter Container");
        Host.Swipe(Vector2.left);
        Host.Wait(1);
        Assert.Equal(-1800, container.anchoredPosition.x, 0);
        Assert.Equal(new[] { 100f / 255, 1, 100f / 255, 100f / 255 }, Enumerable.Range(1, 4).Select(c => Find<Image>("Chapter Dot " + c).color.a));
        Assert.Equal(new[] { false, true, false, false }, Enumerable.Range(1, 4).Select(c => Find<ParticleSystem>("Leaves " + c).emission.enabled));
        Host.Swipe(Vector2.right, fast: true);
        Host.Wait(1);
        Assert.Equal(0, container.anchoredPosition.x, 0);
        Host.Swipe(Vector2.right);   // no chapter before the first
        Host.Wait(1);
        Assert.Equal(0, container.anchoredPosition.x, 0);
    }

    [Fact]
    public void FinishingTheLastChapterUnlocksItsSlotAtLevelSelection()
    {
        Save(i => new LevelSaveData(true) { isCompleted = i < 55, isObjectiveDone = new[] { true, true, true } });
        Start();
        Load(() => LevelManager.Instance.LoadLevelFromChapter(3, 13));
        LevelManager.Instance.LevelCompleted();   // as the exit does
        Host.Wait(0.5f);
        Load(() => Host.Click("Chapter End"));
        Host.Tap();
        Host.Wait(2);
        Assert.Equal("Level Selection", Scene);
        Assert.Equal(1, Find<CanvasGroup>("Lock 5").alpha);
    }

    [Fact]
    public void ChapterRingTurnsWithKeysAndSwipes()
    {
        Start();
        var panels = Enumerable.Range(1, 4).Select(c => Find<RectTransform>("Chapter Panel " + c)).ToArray();
        var at = panels.Select(p => p.position).ToArray();
        Host.Key(KeyCode.UpArrow);
        Host.Wait(3);
        Assert.Equal(new[] { at[3], at[0], at[1], at[2] }, panels.Select(p => p.position));
        Host.Swipe(Vector2.left);
        Host.Wait(3);
        Assert.Equal(at, panels.Select(p => p.position));
        Host.Key(KeyCode.UpArrow);
        Host.Key(KeyCode.DownArrow);   // the other way while the ring still turns: ignored
        Host.Wait(3);
        Assert.Equal(new[] { at[3], at[0], at[1], at[2] }, panels.Select(p => p.position));
        Host.Key(KeyCode.DownArrow);
        Host.Swipe(Vector2.right);   // a swipe ending mid-turn too
        Host.Wait(3);
        Assert.Equal(at, panels.Select(p => p.position));
    }

    [Fact]
    public void ChapterEndCutsceneSkipsToLevelSelection()
    {
        Start();
        Load(() => LevelManager.Instance.LoadChapterEnd(0));
        Assert.Equal("Chapter1End", Scene);
        Assert.Equal(GameState.Cutscene, State);
        Assert.Contains(log, m => m.Contains("StoryEndScene"));
        Host.Tap();
        Host.Wait(1);
        Assert.Equal("Level Selection", Scene);
    }

    [Fact]
    public void EscapeInAChapterEndEndsItAndItsMusic()
    {
        Start();
        Load(() => LevelManager.Instance.LoadChapterEnd(0));
        Host.Key(KeyCode.Escape);
        Host.Wait(1);
        Assert.Equal("Level Selection", Scene);
        Assert.Contains("FMOD: stop event:/Ambient/StoryEndScene (ALLOWFADEOUT)", log);
    }

    [Fact]
    public void RatingPanelAsksOnceRated()
    {
        Start();
        GameManager.Instance.AskForRating();
        Host.Wait(0.5f);
        Assert.True(Visible("Rating"));
        Host.Click("Rate Later");
        Host.Wait(0.5f);
        Assert.False(Visible("Rating"));
        GameManager.Instance.AskForRating();
        Host.Wait(0.5f);
        Host.Click("Rate Now");
        Assert.Contains(log, m => m.Contains("market://details?id="));
        Assert.Equal("RATED", PlayerPrefs.GetString("Rate"));
        GameManager.Instance.AskForRating();
        Host.Wait(0.5f);
        Assert.False(Visible("Rating"));
    }

    [Fact]
    public void LogViewerListsMessages()
    {
        Start();
        var logUi = Find<RectTransform>("Log UI");
        Host.Click("Show Log");
        Assert.Equal(0, logUi.anchoredPosition.y);
        Debug.Log("hello from the test");
        Assert.Contains(GameObject.Find("Log List").GetComponentsInChildren<Text>(), t => t.text == "hello from the test");
        Host.Click("Hide Log");
        Assert.Equal(-1080, logUi.anchoredPosition.y);
    }
}
