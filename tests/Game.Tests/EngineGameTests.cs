/*
 * Builds game objects inside Engine.Build, advances frames with Engine.Step and Engine.Run, then
 * checks CanvasGroup, sprite, mesh and field state. Each test begins and ends with Engine.Reset
 * and gets its own temporary Application.persistentDataPath. The static group field carries a
 * panel's CanvasGroup out of the Build callback. The assembly turns off xUnit parallelization, and
 * that static field and the shared engine state depend on tests running one at a time. The cases
 * cover panel fades and input flags, fading while timeScale is 0, the in-game pause flow, a
 * sprite's alpha over ten frames, meshing a two-path polygon, and a trigger's cool-down flag.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Game code on the stand-in's frame loop: panels fading over frames, on unscaled time, and the pause menu.
public class EngineGameTests : System.IDisposable
{
    public EngineGameTests()
    {
        Engine.Reset();
        // A new uniquely named temporary directory for each test keeps data one test saves from
        // being read by the next.
        Application.persistentDataPath = Directory.CreateTempSubdirectory("engine-game").FullName;
    }

    public void Dispose() => Engine.Reset();

    /// <summary>
    /// Written by Panel inside the Build callback, so each test that calls Panel overwrites it
    /// before reading it.
    /// </summary>
    static CanvasGroup group;

    static UIPanel Panel()
    {
        UIPanel panel = null;
        Engine.Build(() => group = (panel = Scenes.Panel("Panel", null)).GetComponent<CanvasGroup>());
        return panel;
    }

    [Fact]
    public void ShownPanelFadesInOverFramesAndTakesInput()
    {
        var panel = Panel();
        panel.Show();
        Assert.True(panel.isVisible && group.interactable && group.blocksRaycasts);
        // After one 1/60 frame the alpha must lie strictly between 0.01 and 0.99, so the fade
        // spans several frames. The exact 1f after Engine.Run(1) requires the fade to land on its
        // end value, not merely near it.
        Engine.Step(1f / 60);
        Assert.InRange(group.alpha, 0.01f, 0.99f);
        Engine.Run(1);
        Assert.Equal(1f, group.alpha);

        panel.Hide();
        Engine.Step(1f / 60);
        // While fading out, the panel still keeps input. Both interactable and blocksRaycasts must
        // be false only once alpha has reached 0.
        Assert.True(group.interactable, "a fading panel still blocks input");
        Engine.Run(1);
        Assert.Equal(0f, group.alpha);
        Assert.False(group.interactable || group.blocksRaycasts);
    }

    [Fact]
    public void PanelStillFadesWhileTheGameIsPaused()
    {
        GameManager manager = null;
        Engine.Build(() => manager = new GameObject("GameManager").AddComponent<GameManager>());
        var panel = Panel();
        // Pausing sets Time.timeScale to 0, as the next assert checks. The panel reaching alpha 1
        // anyway shows the fade runs on unscaled time, and showing it leaves the game state at
        // Paused.
        manager.PauseGame();
        Assert.Equal(0f, Time.timeScale);
        panel.Show();
        Engine.Run(1);
        Assert.Equal(1f, group.alpha);
        Assert.Equal(GameState.Paused, manager.gameState);
    }

    [Fact]
    public void InGamePauseHidesTheHudAndShowsThePauseMenu()
    {
        Scenes.RegisterAll();
        Scenes.Begin();
        Host.Wait(0.5f);
        LevelManager.Instance.LoadLevelFromChapter(1, 1);
        Host.Wait(1);
        // The waits and the tap bring the game to the point where the HUD is interactable, which
        // is asserted before pausing.
        Host.Tap();
        Host.Wait(0.5f);
        var hud = GameObject.Find("HUD").GetComponent<CanvasGroup>();
        var pauseMenu = GameObject.Find("Pause Menu").GetComponent<CanvasGroup>();
        Assert.True(hud.interactable);

        // After pausing and one wait, the game is Paused, the HUD no longer takes input, and the
        // pause menu takes input at full opacity.
        Object.FindObjectOfType<InGameUI>().Pause();
        Host.Wait(1);
        Assert.Equal(GameState.Paused, GameManager.Instance.gameState);
        Assert.False(hud.interactable);
        Assert.True(pauseMenu.interactable);
        Assert.Equal(1f, pauseMenu.alpha);
    }

    [Fact]
    public void AFadingSpriteEasesTowardItsTargetWithoutFlicker()
    {
        Image sprite = null;
        // The FadeInAndOut gets the new Image through Scenes.Set under the name sprite.
        Engine.Build(() => Scenes.Set((sprite = new GameObject("Sprite").AddComponent<Image>()).gameObject.AddComponent<FadeInAndOut>(), "sprite", sprite));
        for (int i = 0; i < 10; i++)
        {
            Engine.Step(1f / 60);
            // On each of ten frames the alpha must stay within 0.9 to 1. A fade that jumped or
            // dropped toward 0 on any one frame fails here.
            Assert.InRange(sprite.color.a, 0.9f, 1f);
        }
    }

    [Fact]
    public void APolygonWithTwoPathsIsMeshedFromItsFirst()
    {
        PolygonCollider2D polygon = null;
        Engine.Build(() =>
        {
            polygon = new GameObject("Platform").AddComponent<ColliderToMesh>().GetComponent<PolygonCollider2D>();
            // The first path is a 4-vertex unit square; the second is a 3-vertex triangle. The
            // asserts below expect 4 vertices and 6 triangle indices (two triangles of 3), which
            // is the square alone.
            Scenes.Set(polygon, "paths", new[] { new[] { Vector2.zero, Vector2.right, Vector2.one, Vector2.up }, new[] { new Vector2(3, 0), new Vector2(4, 0), new Vector2(4, 1) } });
        });
        Engine.Step(1f / 60);
        var mesh = polygon.GetComponent<MeshFilter>().mesh;
        Assert.Equal(4, mesh.vertices.Length);
        Assert.Equal(6, mesh.triangles.Length);
    }

    [Fact]
    public void BirdsAreReadyToFlyAgainOnlyAfterTheirRefreshTime()
    {
        BirdJuice birds = null;
        GameObject player = null;
        Engine.Build(() =>
        {
            birds = new GameObject("Birds").AddComponent<BirdJuice>();
            // Both boxes take the default size of 1, so each reaches 0.5 from its centre. With the
            // player at x 10 its box spans 9.5 to 10.5 and stays clear of the birds' -0.5 to 0.5.
            birds.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
            Scenes.Set(birds, "bird", new GameObject("Bird").AddComponent<Animator>());
            player = new GameObject("Player") { tag = "Player" };
            player.AddComponent<BoxCollider2D>();
            player.transform.position = new Vector3(10, 0, 0);
        });
        // Reads the private birdsReady field by reflection. If the field is renamed, GetField
        // returns null and the call throws.
        bool Ready() => (bool)typeof(BirdJuice).GetField("birdsReady", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(birds);
        Engine.Step(1f / 60);
        // Moving the player to the origin makes the two boxes overlap, and the next step is
        // expected to clear birdsReady.
        player.transform.position = Vector3.zero;
        Engine.Step(1f / 60);
        Assert.False(Ready());
        player.transform.position = new Vector3(10, 0, 0);
        // The flag must stay false through Engine.Run(4.5) and turn true after a further
        // Engine.Run(1). That places the refresh time between those two points.
        Engine.Run(4.5f);
        Assert.False(Ready());
        Engine.Run(1);
        Assert.True(Ready());
    }
}
