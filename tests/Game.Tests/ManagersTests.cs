/*
 * Drives the game's managers (save data, objectives, lives, the store and the key-locked exit)
 * through the simulated engine rather than the UI. Each test resets the engine and gets its own
 * temporary save folder, then Start registers any hand-built levels, loads the first scene and
 * steps once. Play loads a chapter level and waits for it. The remaining helpers build trigger
 * boxes, leaves, objectives and a key-and-exit rig, and set or read private component fields by
 * name.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Issue 4: save data, objectives, lives and the exit, through LevelManager and the host's persistent
// root. Small test levels are registered under the scene names the chapters load, before the host's.
public class ManagersTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for every test, so this count always starts at zero and only the
    /// build action of the test that registered it raises it.
    /// </summary>
    int builds;   // how many times a test level was built (loaded)

    /// <summary>
    /// Reset clears the previous test's scenes and singletons, and a fresh temp folder keeps one
    /// test's save file from being loaded by another.
    /// </summary>
    public ManagersTests()
    {
        Engine.Reset();
        Application.persistentDataPath = Directory.CreateTempSubdirectory("managers").FullName;
    }

    public void Dispose() => StandInStore.ResetStandIn();

    [Fact]
    public void FirstStartSavesEveryLevelAndARestartResumesAtTheFourth()
    {
        Start();
        Assert.Equal(56, DataManager.levels.Count);
        Assert.True(DataManager.levels[0].isUnlocked);
        Assert.DoesNotContain(DataManager.levels.Skip(1), l => l.isUnlocked || l.isCompleted);
        Assert.True(DataManager.firstTime);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "savedata.gigantic")));

        // Completes levels 0 to 2 and unlocks 1 to 3, so index 3 (the fourth level,
        // "Phase1_Level_4") is the first open level not yet finished.
        for (int i = 0; i < 3; i++)
        {
            DataManager.levels[i].isCompleted = true;
            DataManager.levels[i + 1].isUnlocked = true;
        }
        DataManager.SaveLevelData();
        // Clearing the engine and starting again leaves only the file written just above as the
        // source of progress, as a real restart would.
        Engine.Reset();
        Start();
        Assert.Equal(1, LevelManager.Instance.currentChapter);
        Assert.Equal(3, LevelManager.Instance.CurrentLevelIndex);
        Assert.Equal("Phase1_Level_4", LevelManager.Instance.currentLevel.sceneName);
    }

    [Fact]
    public void TwoObjectivesMetGiveTwoStarsUnlockTheNextLevelAndTheEighthAsksForARatingOnce()
    {
        // One leaf left untaken: the collectibles objective is missed; time and moves are met.
        Start(("Phase1_Level_8", () => Leaf(V(5, 0))));
        Play(0, 7);
        LevelManager.Instance.LevelCompleted();

        // The slots hold collectibles, time and moves, in that order; the single leaf never taken
        // fails only the first.
        Assert.Equal(new[] { false, true, true }, DataManager.levels[7].isObjectiveDone);
        Assert.Equal(2, LevelManager.Instance.objectivesDone);
        var finish = UnityEngine.Object.FindObjectOfType<LevelFinishedUI>();
        // Stars are counted by comparing each sprite with the private "on" sprite, read by
        // reflection.
        Assert.Equal(2, Get<Image[]>(finish, "_objectiveStars").Count(s => s.sprite == Get<Sprite>(finish, "_objectiveOnSprite")));
        var rating = GameObject.Find("Rating").GetComponent<UIPanel>();
        Assert.True(rating.isVisible);

        // Reloading from disk proves LevelCompleted saved the result and unlocked only the next
        // level, not the one after.
        DataManager.LoadLevelData();   // what was saved
        Assert.True(DataManager.levels[7].isCompleted);
        Assert.True(DataManager.levels[8].isUnlocked);
        Assert.False(DataManager.levels[9].isUnlocked);

        // Closing the rating and finishing the replay must not show it again, and the replay
        // scores the same two objectives.
        GameManager.Instance.CloseRating();
        LevelManager.Instance.ReloadLevel(false);
        Engine.Run(0.5f);
        LevelManager.Instance.LevelCompleted();
        Assert.False(rating.isVisible);
        Assert.Equal(2, LevelManager.Instance.objectivesDone);
    }

    [Fact]
    public void CollectiblesObjectiveIsMetOnlyWithEveryLeafTakenAndARestartBringsThemBack()
    {
        BoxCollider2D player = null;
        // The player is a solid box left of both leaves; moving it onto each leaf and running 0.1
        // s lets the trigger contact register.
        Start(("Phase1_Level_9", () => { Leaf(V(3, 0)); Leaf(V(6, 0)); player = Box("Player", V(-5, 0)); }));
        Play(0, 8);
        var all = Goal(Objective.Kind.Collectibles, 0);
        Assert.Equal((false, "0/2"), Check(all));

        player.transform.position = V(3, 0);
        Engine.Run(0.1f);
        Assert.Equal((false, "1/2"), Check(all));
        player.transform.position = V(6, 0);
        Engine.Run(0.1f);
        Assert.Equal((true, "2/2"), Check(all));
        Assert.Equal(2, ObjectiveTracker.Instance.collectiblesCollected);

        // Starting the level again resets the tracker's count and puts every leaf back
        // uncollected.
        LevelManager.Instance.OnLevelStart();
        Assert.Equal((false, "0/2"), Check(all));
        Assert.All(UnityEngine.Object.FindObjectsOfType<Collectible>(), c => Assert.False(c.isCollected));
    }

    [Fact]
    public void TimeAndMovesObjectivesMeasureTheRunFromItsStart()
    {
        Start();
        Play(0, 9);   // a host level with the real player
        // These 3 s before the tap must not count, so about 2 s have passed when checked: over a 1
        // s limit, under 4 s.
        Engine.Run(3f);   // the clock starts at the tap, not at the load
        Assert.True(GameObject.Find("Tap To Start").GetComponent<Button>().Click());
        Engine.Run(1f);
        Input.PressKey(KeyCode.UpArrow);
        Engine.Run(1f);

        var (met, shown) = Check(Goal(Objective.Kind.Time, 1));
        Assert.False(met);
        Assert.EndsWith("/1s", shown);
        Assert.True(Check(Goal(Objective.Kind.Time, 4)).met);
        // The up arrow is one jump: it exceeds a limit of 0 on all moves, fits a jump-only limit
        // of 1, and counts 0 against a dash-only goal.
        Assert.Equal((false, "1/0"), Check(Goal(Objective.Kind.Moves, 0)));
        Assert.Equal((true, "1/1"), Check(Goal(Objective.Kind.Moves, 1, InputManager.MoveType.Jump)));
        Assert.Equal((true, "0/0"), Check(Goal(Objective.Kind.Moves, 0, InputManager.MoveType.Dash)));

        // A move count of 1 here, not 2, shows the count restarts for the new level.
        Play(0, 10);   // the next level's player is counted too, from zero
        Assert.True(GameObject.Find("Tap To Start").GetComponent<Button>().Click());
        Engine.Run(0.5f);
        Input.PressKey(KeyCode.UpArrow);
        Engine.Run(0.5f);
        Assert.Equal((true, "1/1"), Check(Goal(Objective.Kind.Moves, 1)));
    }

    [Fact]
    public void LeavingTheDeathVolumeTakesALifeAndReloadsUntilNoLifeIsLeftThenShowsTheAdPanel()
    {
        BoxCollider2D player = null;
        Start(("Phase1_Level_1", () =>
        {
            builds++;
            // A 20-unit death volume around the origin; moving the player to y = -30 takes it out
            // of the volume, which costs a life.
            Box("Death Volume", V(0, 0), 20).gameObject.AddComponent<DeathTrigger>();
            player = Box("Player", V(0, 0));
        }));
        Play(0, 0);
        Assert.Equal(1, builds);

        player.transform.position = V(0, -30);
        Engine.Run(1f);
        Assert.Equal(9, DataManager.LivesCount);
        // builds rising to 2 shows the loss also reloaded the level.
        Assert.Equal(2, builds);

        DataManager.LivesCount = 1;
        player.transform.position = V(0, -30);
        Engine.Run(1f);
        Assert.Equal(0, DataManager.LivesCount);
        // With the last life gone there is no reload (builds stays 2); the ad panel is shown
        // instead.
        Assert.Equal(2, builds);
        Assert.True(GameObject.Find("Show ad UI").GetComponent<UIPanel>().isVisible);
    }

    [Fact]
    public void ALifeComesBackAfterTheIntervalNotBeforeAndNoneBeyondTen()
    {
        Start();
        // Sets the private refill interval to 60 s so the timestamps below fall either side of it.
        Scenes.Set(LifeManager.Instance, "_lifeInterval", 60f);
        LifeManager.Instance.LostLife();
        LifeManager.Instance.LostLife();
        DataManager.LoadLevelData();   // what was saved
        Assert.Equal(8, DataManager.LivesCount);

        // 55 s is short of the 60 s interval, so no life is added.
        DataManager.LastLifeAddedTime = DateTime.UtcNow.AddSeconds(-55);
        Engine.Step(0.1f);
        Assert.Equal(8, DataManager.LivesCount);

        // 65 s passes one interval: one life is added and saved, as the reload confirms.
        DataManager.LastLifeAddedTime = DateTime.UtcNow.AddSeconds(-65);
        Engine.Step(0.1f);
        Assert.Equal(9, DataManager.LivesCount);
        DataManager.LoadLevelData();
        Assert.Equal(9, DataManager.LivesCount);

        // An hour covers 60 intervals, yet the count only reaches 10, the cap.
        DataManager.LastLifeAddedTime = DateTime.UtcNow.AddHours(-1);
        Engine.Step(0.1f);
        Assert.Equal(10, DataManager.LivesCount);
    }

    [Fact]
    public void TheFullGameBoughtFromTheStoreLosesNoLife()
    {
        Start();
        LevelManager.Instance.LoadLevelSelectionMenu();
        Engine.Run(1f);
        StandInStore.ConfirmPurchases = true;
        GameObject.Find("Chapters").GetComponent<ChapterScrolling>().Purchase();
        Assert.True(GameManager.Instance.fullGame);

        // With the full game the loss is ignored and the lives counter reads "∞".
        LifeManager.Instance.LostLife();
        Engine.Step(0.1f);
        Assert.Equal(10, DataManager.LivesCount);
        Assert.Equal("∞", GameObject.Find("Lives").GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void TheKeyAtItsLastStandUnlocksTheExitAndReloadLocksItAgain()
    {
        Key key = null;
        BoxCollider2D exit = null;
        // The key starts on the first of three stands; each collection moves it one stand on.
        Start(("Phase1_Level_2", () => (key, exit) = KeyAndExit()));
        Play(0, 1);
        Assert.False(exit.enabled);

        key.GetCollected();
        Engine.Run(0.5f);
        Assert.False(exit.enabled);
        key.GetCollected();
        Engine.Run(0.5f);
        Assert.True(exit.enabled);
        Assert.False(key.GetComponent<BoxCollider2D>().enabled);   // hidden at its last stand, it takes no touch again
        Assert.True(DataManager.levels[1].isCompleted);   // the player standing in the exit finished the level

        // A reload must relock the exit and return the key to its first stand.
        LevelManager.Instance.ReloadLevel(false);
        Engine.Run(0.5f);
        Assert.False(exit.enabled);
        Assert.Equal(V(0, 3), key.transform.position);
        Assert.Equal(1, GameObject.Find("Light").transform.localScale.x, 2);   // its light back at the size it had before the touches
    }

    [Fact]
    public void ALevelWithAnEmptyObjectiveSlotPausesAndFinishes()
    {
        Start();
        Play(0, 9);
        // Emptying the third objective slot checks that pausing, finishing and saving all cope
        // with a null objective.
        LevelManager.Instance.currentLevel.objectives[2] = null;
        UnityEngine.Object.FindObjectOfType<InGameUI>().ShowPauseMenu();
        LevelManager.Instance.LevelCompleted();
        Assert.True(GameObject.Find("Level Finished UI").GetComponent<CanvasGroup>().interactable);
        DataManager.LoadLevelData();   // what was saved
        Assert.True(DataManager.levels[9].isCompleted);
    }

    // ---- helpers ----

    void Start(params (string name, Action build)[] levels)
    {
        // Test levels are registered before the host's scenes, under the scene names the chapters
        // load.
        foreach (var (name, build) in levels) Engine.RegisterScene(name, build);
        Scenes.RegisterAll();
        SceneManager.LoadScene(Scenes.First);
        // One short step starts the first scene so its managers exist before the test calls them.
        Engine.Step(0.02f);
    }

    // Loads a level as the level buttons do and waits for the load.
    static void Play(int chapter, int level)
    {
        LevelManager.Instance.LoadLevelFromChapter(chapter, level);
        // 0.6 s covers the level load; the assert confirms the chapter and level map to the scene
        // that became active.
        Engine.Run(0.6f);
        Assert.Equal(LevelManager.Instance.currentLevel.sceneName, SceneManager.GetActiveScene().name);
    }

    static Objective Goal(Objective.Kind kind, float limit, InputManager.MoveType move = InputManager.MoveType.None)
    {
        var o = ScriptableObject.CreateInstance<Objective>();
        (o.kind, o.limit, o.moveType) = (kind, limit, move);
        return o;
    }

    static (bool met, string shown) Check(Objective objective)
    {
        string shown = "";
        // IsCompleted writes the progress text through the ref argument, returned here with the
        // result, e.g. (false, "1/2").
        return (objective.IsCompleted(ref shown), shown);
    }

    static Vector3 V(float x, float y) => new Vector3(x, y, 0);

    static BoxCollider2D Box(string name, Vector3 at, float size = 1, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.position = at;
        var box = go.AddComponent<BoxCollider2D>();
        box.size = Vector2.one * size;
        // Every box except the one named "Player" is a trigger, so the player's solid box sets off
        // leaves, the exit and the death volume.
        box.isTrigger = name != "Player";
        return box;
    }

    static void Leaf(Vector3 at)
    {
        var box = Box("Leaf", at);
        // Collectible's collider is a private field, set by name through Scenes.Set.
        Scenes.Set(box.gameObject.AddComponent<Collectible>(), "_boxCollider", box);
    }

    // Three stands, the key on the first; a locked exit with the player already standing in it.
    static (Key, BoxCollider2D) KeyAndExit()
    {
        var stands = new[] { V(0, 3), V(4, 3), V(8, 3) }.Select(p => { var t = new GameObject("Stand").transform; t.position = p; return t; }).ToArray();
        var exit = Box("Exit", V(20, 0), 2, "Exit");
        // Scenes.Set returns the component it was given, so the locked LevelEnd becomes the key's
        // door.
        var door = Scenes.Set(exit.gameObject.AddComponent<LevelEnd>(), "_locked", true);
        exit.gameObject.AddComponent<ExitAndLoadNext>();
        Box("Player", V(20, 0));

        var box = Box("Key", V(0, 3), 1, "Key");
        var light = new GameObject("Light").AddComponent<SpriteRenderer>();
        light.transform.SetParent(box.transform, false);
        light.gameObject.AddComponent<Animator>();
        box.gameObject.AddComponent<SpriteRenderer>();
        // Fields are set as name/value pairs; the linear ease curve with a 0.3 s travel lets each
        // 0.5 s run finish a move.
        var key = Scenes.Set(box.gameObject.AddComponent<Key>(), "_boxCollider", box, "_trail", box.gameObject.AddComponent<TrailRenderer>(),
            "_particle", box.gameObject.AddComponent<ParticleSystem>(), "_light", light, "_stands", stands, "_door", door,
            "_travelDuration", 0.3f, "_easeCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
        return (key, exit);
    }

    /// <summary>
    /// Reads a public or non-public instance field by name and casts it to T.
    /// </summary>
    static T Get<T>(object target, string field) =>
        (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
}
