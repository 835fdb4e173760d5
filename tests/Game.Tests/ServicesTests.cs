// The game's joins with the service stand-ins (audio, store, analytics, ads), through its own classes.
using System.IO;
using FMODUnity;
using GameAnalyticsSDK.Wrapper;
using UnityEngine;
using UnityEngine.Monetization;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test gets a fresh persistentDataPath and freshly reset services; Dispose resets the engine
/// and deletes that directory with everything saved in it.
/// </summary>
public class ServicesTests : System.IDisposable
{
    UIPanel payWall, adPanel, resultBox;
    Text resultText, priceText;

    public ServicesTests()
    {
        Engine.Reset();
        Application.persistentDataPath = Directory.CreateTempSubdirectory("services-tests").FullName;
        ResetServices();
    }

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(Application.persistentDataPath, true);
    }

    // A new process: the services as it finds them.
    static void ResetServices()
    {
        RuntimeManager.ResetStandIn();
        GA_Wrapper.ResetStandIn();
        StandInStore.ResetStandIn();
        StandInAds.ResetStandIn();
    }

    // The game is closed and started again on the same device; the save files stay.
    static void Restart()
    {
        // persistentDataPath and its files are left as they are, which is how mute and purchase
        // state can be read back after a restart.
        Engine.Reset();
        ResetServices();
    }

    static Text NewText(string name) => new GameObject(name).AddComponent<Text>();

    static float MasterVolume()
    {
        // "Bus:/" is FMOD's master bus path.
        RuntimeManager.GetBus("Bus:/").getVolume(out float volume);
        return volume;
    }

    // The persistent root of the first scene: four chapters of fourteen levels.
    static GameManager Root()
    {
        GameManager gm = null;
        Engine.Build(() =>
        {
            var root = new GameObject("Game");
            gm = root.AddComponent<GameManager>();
            var chapters = new Chapter[4];
            for (int c = 0; c < 4; c++)
            {
                // Chapters need 20, 40, 60 and 80 stars. Their scenes run from Phase1_Level_1 to
                // Phase4_Level_14.
                chapters[c] = new Chapter { starsRequired = 20 * (c + 1), levels = new Level[14] };
                for (int l = 0; l < 14; l++) chapters[c].levels[l] = new Level { sceneName = "Phase" + (c + 1) + "_Level_" + (l + 1) };
            }
            // Disabled: its Start shows the in-game UI, which is not built here. Awake still runs.
            Scenes.Set(root.AddComponent<LevelManager>(), "chaptoorrss", chapters).enabled = false;
            root.AddComponent<LifeManager>();
            root.AddComponent<ObjectiveTracker>();
            root.AddComponent<AnalyticsManager>();
        });
        return gm;
    }

    // The level selection's pager with its Purchaser, pay wall (shown) and result box; the store is initialised.
    ChapterScrolling Shop()
    {
        ChapterScrolling shop = null;
        Engine.Build(() =>
        {
            // Disabled: its Start lays out the chapter pages, which are not built here.
            shop = new GameObject("Chapters").AddComponent<ChapterScrolling>();
            shop.enabled = false;
            var purchaser = new GameObject("Purchaser").AddComponent<Purchaser>();
            // The purchaser is pointed back at the shop it serves.
            purchaser._purchaseUnlimitedHeart = shop;
            // Scenes.Set assigns the shop's fields by name. The assignments inside the call also
            // keep the panels and texts in this test's fields for later checks.
            Scenes.Set(shop, "purchaser", purchaser, "payWall", payWall = Scenes.Panel("Pay Wall", null), "purchasingResultBox", resultBox = Scenes.Panel("Purchase Result", null),
                "purchasingResultText", resultText = NewText("Result Text"), "purchasingButtonText", priceText = NewText("Price"));
        });
        // One frame is stepped before the pay wall is shown, so the purchase tests can check that
        // it is hidden afterwards.
        Engine.Step(1 / 60f);
        payWall.Show();
        return shop;
    }

    // The ad panel (shown) with its UnityAdsButton and the result box; ads are initialised.
    UnityAdsButton AdButton()
    {
        UnityAdsButton ad = null;
        Engine.Build(() =>
        {
            adPanel = Scenes.Panel("Show ad UI", null);
            ad = Scenes.Set(adPanel.gameObject.AddComponent<UnityAdsButton>(), "purchasingResultBox", resultBox = Scenes.Panel("Ad Result", null),
                "purchasingResultText", resultText = NewText("Ad Result Text"));
        });
        Engine.Step(1 / 60f);
        adPanel.Show();
        return ad;
    }

    [Fact]
    public void MuteSetsTheMasterBusAndSurvivesARestart()
    {
        Root().ToggleMute();
        // Muting drops the master bus to 0.
        Assert.Equal(0f, MasterVolume());

        Restart();
        // The saved mute flag is read when the new root is built, so the bus is muted again
        // without any toggle.
        var gm = Root();
        Assert.True(DataManager.muted);
        Assert.Equal(0f, MasterVolume());

        gm.ToggleMute();
        // A second toggle brings the master bus back to 1 and clears the flag.
        Assert.Equal(1f, MasterVolume());
        Assert.False(DataManager.muted);
    }

    [Fact]
    public void APurchaseTheStoreDoesNotConfirmUnlocksNothingAndSaysSo()
    {
        var gm = Root();
        var shop = Shop();
        // The price shown on the button is the store's price.
        Assert.Equal(StandInStore.Price, priceText.text);

        // No confirmation is set, so the purchase fails. The pay wall closes and the result box
        // shows the error, with no full game and no purchase event.
        shop.Purchase();
        Engine.Run(1);
        Assert.False(gm.fullGame);
        Assert.False(payWall.isVisible);
        Assert.True(resultBox.isVisible);
        Assert.Contains("Something went wrong.", resultText.text);
        Assert.DoesNotContain("Design Purchaesd", GA_Wrapper.SentEvents);

        Restart();
        // Nothing was saved as bought, so a restart still finds the game locked.
        Assert.False(Root().fullGame);
    }

    [Fact]
    public void AConfirmedPurchaseUnlocksTheFullGameAfterARestartToo()
    {
        var gm = Root();
        var shop = Shop();
        // Set after the shop is built but before Purchase, so this purchase is confirmed.
        StandInStore.ConfirmPurchases = true;

        shop.Purchase();
        Engine.Run(1);
        Assert.True(gm.fullGame);
        Assert.False(payWall.isVisible);
        Assert.True(resultBox.isVisible);
        Assert.Equal("You have successfully purchased all chapters.\nThank you for the support.", resultText.text);
        Assert.Contains("Design Purchaesd", GA_Wrapper.SentEvents);

        Restart();
        Assert.True(Root().fullGame);
    }

    [Fact]
    public void LevelCompleteSendsProgressionAndDesignEvents()
    {
        Root();
        var leaves = new Collectible[3];
        for (int i = 0; i < 3; i++)
        {
            var go = new GameObject("Leaf " + i);
            leaves[i] = Scenes.Set(go.AddComponent<Collectible>(), "_boxCollider", go.AddComponent<BoxCollider2D>());
        }
        ObjectiveTracker.Instance.OnLevelLoaded();
        leaves[0].GetCollected();
        // Leaves 0 and 2 are collected, so the count is 2, which appears in the resource and
        // collectible design events.
        leaves[2].GetCollected();
        var objectives = new Objective[3];
        for (int i = 0; i < 3; i++)
        {
            objectives[i] = ScriptableObject.CreateInstance<Objective>();
            objectives[i].GaDescription = "Goal" + i;
        }

        // The first flag array gives the 1 or 0 after each goal in the expected events: Goal0:1,
        // Goal1:0, Goal2:1.
        AnalyticsManager.Instance.OnLevelComplete("Phase2_Level_3", 2, 3, objectives, new[] { true, false, true }, new[] { false, false, true });

        // The whole list is compared in order, so any extra, missing or reordered event fails.
        Assert.Equal(new[]
        {
            "Progression Complete:Chapter 2:Level 3",
            "Resource Source:Collectibe:2:Earn:Collectible_collected_in_chapter_2_Level_3",
            "Design Collectible collected in Chapter2 : Level3:2",
            "Design Chapter 2_Level 3 : Goal0:1",
            "Design Chapter 2_Level 3 : Goal1:0",
            "Design Chapter 2_Level 3 : Goal2:1",
            "Design Chapter 2_Level 3 : Goal0 players complete this :2",
        }, GA_Wrapper.SentEvents);
    }

    [Fact]
    public void AWatchedAdGivesALife()
    {
        Root();
        // Lives start at 0, so one watched ad must leave exactly 1.
        DataManager.LivesCount = 0;
        var ad = AdButton();

        Assert.True(ad.GetComponent<Button>().Click());
        Assert.Equal(1, DataManager.LivesCount);
    }

    [Fact]
    public void ASkippedAdGivesNoLifeAndSaysWhy()
    {
        Root();
        DataManager.LivesCount = 0;
        // Set before the ad button is built, so this ad reports Skipped.
        StandInAds.Result = ShowResult.Skipped;
        var ad = AdButton();

        Assert.True(ad.GetComponent<Button>().Click());
        // One second passes before the panels and result text are checked.
        Engine.Run(1);
        Assert.Equal(0, DataManager.LivesCount);
        Assert.False(adPanel.isVisible);
        Assert.True(resultBox.isVisible);
        Assert.Equal("You must not skipped the video to give the reward.", resultText.text);
    }
}
