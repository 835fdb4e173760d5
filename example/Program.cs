// The game's start: registers the scenes, loads the first, then reads commands line by line from
// standard input and drives the stand-in's frame loop at 60 frames a second. The log prints as it goes.
// An optional argument is the folder that keeps the save (the phone's persistent data).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length > 0) Application.persistentDataPath = args[0];
        Scenes.RegisterAll();
        Scenes.Begin();
        Host.Wait(0.1f);
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!Host.Do(line)) break;
        }
    }
}

public static class Host
{
    public const string Commands = "commands: wait SECONDS | key NAME | tap | swipe up|down|left|right [fast] | click NAME | pause | state | quit";
    const float Frame = 1f / 60;
    static readonly Vector2 Center = new Vector2(960, 540);
    // The full-screen buttons a tap anywhere lands on.
    static readonly string[] TapTargets = { "Tap Anywhere", "Tap To Start" };

    // Runs one command; false when the host should stop.
    public static bool Do(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string arg = string.Join(" ", w.Skip(1));
        switch (w.FirstOrDefault())
        {
            case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds):
                Wait(seconds); break;
            case "key" when Enum.TryParse(arg, true, out KeyCode key):
                Key(key); break;
            case "tap" when w.Length == 1:
                Tap(); break;
            case "swipe" when w.Length <= 3 && Directions.TryGetValue(w.ElementAtOrDefault(1) ?? "", out var direction) && (w.Length == 2 || w[2] == "fast"):
                Swipe(direction, w.Length == 3); break;
            case "click" when w.Length > 1:
                if (!Click(arg)) Console.WriteLine("no clickable button named " + arg);
                break;
            case "pause" when w.Length == 1:
                Pause(); break;
            case "state" when w.Length == 1:
                Console.WriteLine(State()); break;
            case "quit" when w.Length == 1:
                return false;
            default:
                Console.WriteLine(Commands); break;
        }
        return !Application.quitRequested;
    }

    static readonly System.Collections.Generic.Dictionary<string, Vector2> Directions = new System.Collections.Generic.Dictionary<string, Vector2>
    { ["up"] = Vector2.up, ["down"] = Vector2.down, ["left"] = Vector2.left, ["right"] = Vector2.right };

    public static void Wait(float seconds) => Engine.Run(seconds);

    // A key down for one frame, up the next.
    public static void Key(KeyCode key)
    {
        Input.PressKey(key);
        Engine.Run(2 * Frame);
    }

    static void Touch(TouchPhase phase, Vector2 position, Vector2 delta = default)
    {
        Input.SetTouches(new Touch { fingerId = 0, phase = phase, position = position, deltaPosition = delta, deltaTime = Frame });
        Engine.Step(Frame);
    }

    // A finger down, held a frame and lifted at the screen's centre; the lift clicks a full-screen button.
    public static void Tap()
    {
        Touch(TouchPhase.Began, Center);
        Touch(TouchPhase.Stationary, Center);
        foreach (var name in TapTargets) Click(name);
        Touch(TouchPhase.Ended, Center);
    }

    // A slow swipe (200 px over 8 frames) or a fast flick (600 px over 3 frames); the game tells them apart by speed.
    public static void Swipe(Vector2 direction, bool fast = false)
    {
        var step = direction * (fast ? 200 : 25);
        var p = Center;
        Touch(TouchPhase.Began, p);
        for (int i = 0; i < (fast ? 3 : 8); i++) Touch(TouchPhase.Moved, p += step, step);
        Touch(TouchPhase.Ended, p);
    }

    // As a pointer: pressed on the button and released (its press feedback grows, then shrinks back), then the click.
    public static bool Click(string name)
    {
        var button = GameObject.Find(name)?.GetComponent<Button>();
        var feedback = button ? button.GetComponent<UIButton>() : null;
        if (feedback) { feedback.OnPressed(); feedback.Reset(); }
        return button && button.Click();
    }

    // The app goes to the background for a frame and comes back.
    public static void Pause()
    {
        Engine.SendApplicationPause(true);
        Engine.Step(Frame);
        Engine.SendApplicationPause(false);
    }

    // Shown: it and every canvas group above it are opaque and take input.
    static bool Shown(Transform t) => !t || (t.GetComponent<CanvasGroup>() is var g && (!g || g.interactable && g.alpha > 0.5f) && Shown(t.parent));

    public static string State()
    {
        var level = LevelManager.Instance;
        var player = GameObject.FindGameObjectWithTag("Player");
        string where = "";
        if (player)
        {
            var p = player.transform.position;
            object state = player.GetComponent<CharacterController2D_01>().State;
            var flags = state.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(m => m.PropertyType == typeof(bool) && (bool)m.GetValue(state)).Select(m => m.Name);
            where = FormattableString.Invariant($" player=({p.x:0.00},{p.y:0.00}) [{string.Join(",", flags)}]");
            var camera = Camera.main;
            where += FormattableString.Invariant($" camera=({camera.transform.position.x:0.00},{camera.transform.position.y:0.00}) size={camera.orthographicSize:0.00}");
        }
        var panels = UnityEngine.Object.FindObjectsOfType<CanvasGroup>().Where(g => (g.GetComponent<UIPanel>() || !g.GetComponent<Button>()) && Shown(g.transform)).Select(g => g.name);
        return $"scene={SceneManager.GetActiveScene().name} state={GameManager.Instance?.gameState} lives={DataManager.LivesCount}"
            + (level ? $" chapter={level.currentChapter} level={level.CurrentLevelIndex + 1}" : "") + where + $" panels=[{string.Join(",", panels)}]";
    }
}
