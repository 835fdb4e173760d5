/*
 * Sends gameplay telemetry to the GameAnalytics service through a scene singleton. Awake
 * initializes the SDK and keeps the first instance, destroying later duplicates. The level methods
 * report progression starts, completions and replays. OnLevelComplete also adds resource and
 * design events for collectibles and for the three objective slots. TutorialFunelSteps turns short
 * step ids into fixed design-event names. The instance also holds SwipeMulti, which InputManager
 * reads on Awake and writes back when sensitivity changes.
 */
using UnityEngine;
using System.Collections.Generic;
using GameAnalyticsSDK;

public class AnalyticsManager : MonoBehaviour
{

    /// <summary>
    /// Set by the first Awake to run and null until then, so a caller of Instance during an earlier
    /// Awake gets null.
    /// </summary>
    static AnalyticsManager instance;
    public static AnalyticsManager Instance { get { return instance; } }

    static Dictionary<string, int> fu;

    /// <summary>
    /// Swipe sensitivity that InputManager copies into its own multiplier on Awake and writes back
    /// after each 0.05 step up or down.
    /// </summary>
    public float SwipeMulti = 2.5f;

    public float slopeJumplimit = 65;

    void Awake()
    {
        // This runs before the duplicate check, so every copy of this component calls Initialize,
        // including a copy that is about to be destroyed.
        GameAnalytics.Initialize();
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // Destroys the whole GameObject, not just this component.
            Destroy(gameObject);
        }
    }


    #region LevelData

    public void OnLevelStart(string sceneName)
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, sceneName);
    }

    public void OnLevelComplete(string sceneName, int currentChapter, int currentLevelIndex, Objective[] objectives, bool[] done, bool[] lastDoneStates)
    {

        // Read without a null check, so an ObjectiveTracker must already exist when a level
        // completes.
        ObjectiveTracker tracker = ObjectiveTracker.Instance;
        
        // Completion is keyed by chapter and level number rather than by sceneName; for example,
        // chapter 2, level 5 sends the progression parts "Chapter 2" and "Level 5".
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Chapter " + currentChapter.ToString() , "Level " + currentLevelIndex.ToString());

        // The resource event is sent only for a positive count, while the design event below is
        // sent even when the count is 0.
        if (tracker.collectiblesCollected > 0)
        {
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Collectibe", tracker.collectiblesCollected, "Earn", "Collectible_collected_in_chapter_" + currentChapter + "_Level_" + currentLevelIndex);
        }

        GameAnalytics.NewDesignEvent("Collectible collected in Chapter" + currentChapter + " : Level" + currentLevelIndex, tracker.collectiblesCollected);
        // Each objective slot is reported as 1 when done and 0 when not, and a null slot is
        // skipped. The three arrays are expected to hold at least three entries.
        if (objectives[0] != null)
            GameAnalytics.NewDesignEvent("Chapter " + currentChapter + "_Level " + currentLevelIndex + " : " + objectives[0].GaDescription, done[0] ? 1 : 0);
        if (objectives[1] != null)
            GameAnalytics.NewDesignEvent("Chapter " + currentChapter + "_Level " + currentLevelIndex + " : " + objectives[1].GaDescription, done[1] ? 1 : 0);
        if (objectives[2] != null)
            GameAnalytics.NewDesignEvent("Chapter " + currentChapter + "_Level " + currentLevelIndex + " : " + objectives[2].GaDescription, done[2] ? 1 : 0);

        // Sends an extra event with value 2 for each objective that this completion flipped from
        // not done to done. For example, lastDoneStates[1] false and done[1] true send one event
        // for slot 1, while an objective that was already done sends nothing here.
        for (int i = 0; i < 3; i++)
        {
            if (lastDoneStates[i] == false && done[i] == true)
            {
                GameAnalytics.NewDesignEvent("Chapter " + currentChapter + "_Level " + currentLevelIndex + " : " + objectives[i].GaDescription + " players complete this " , 2);
            }
        }
    }

    public void OnLevelReplay(string sceneName)
    {
        // A replay is reported as a Fail progression for the scene, pairing with the Start that
        // OnLevelStart sends for the same scene name.
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, sceneName);
    }

    #endregion

    #region tutorialFunel

    public void TutorialFunelSteps(string step)
    {

        // Only the listed ids send an event. Any other string, including null, matches no case and
        // does nothing.
        switch (step)
        {
            case "step01":
                GameAnalytics.NewDesignEvent("step01_tap_anywhere");
                break;
            case "step02":
                GameAnalytics.NewDesignEvent("step02_go_through_the_gate");
                break;
            case "step03":
                GameAnalytics.NewDesignEvent("step03_level01_reach_goal");
                break;
            case "step04":
                GameAnalytics.NewDesignEvent("step04_goto_level02");
                break;
            case "step05":
                GameAnalytics.NewDesignEvent("step05_tap_to_start_level02");
                break;
            case "step06":
                GameAnalytics.NewDesignEvent("step06_level02_tutorial_message_swipe_up");
                break;
            case "step07":
                GameAnalytics.NewDesignEvent("step07_level02_tutorial_message_swipe_right");
                break;
            case "step08":
                GameAnalytics.NewDesignEvent("step08_level02_tutorial_message_swipe_left");
                break;
            case "step09":
                GameAnalytics.NewDesignEvent("step09_level02_reach_goal");
                break;
            case "step10":
                GameAnalytics.NewDesignEvent("step10_goto_level03");
                break;
            case "step11":
                GameAnalytics.NewDesignEvent("step11_tap_to_start_level03");
                break;
            case "step12":
                GameAnalytics.NewDesignEvent("step12_level03_tutorial_message_swipe_up");
                break;
            case "step13":
                GameAnalytics.NewDesignEvent("step13_level03_reach_goal");
                break;
            case "step14":
                GameAnalytics.NewDesignEvent("step14_goto_level04");
                break;
            case "step15":
                GameAnalytics.NewDesignEvent("step15_tap_to_start_level04");
                break;
            case "step16":
                GameAnalytics.NewDesignEvent("Step16_level04_tutorial_message_swipe_left");
                break;
            case "step17":
                GameAnalytics.NewDesignEvent("step17_level04_reach_goal");
                break;
            case "step18":
                GameAnalytics.NewDesignEvent("step18_goto_level05");
                break;
            case "step19":
                GameAnalytics.NewDesignEvent("step19_tap_to_start_level05");
                break;
            case "step20":
                GameAnalytics.NewDesignEvent("step20_level05_tutorial_message_swipe_up");
                break;
            case "step21":
                GameAnalytics.NewDesignEvent("step21_level05_tutorial_message_swipe_up");
                break;
            case "step22":
                GameAnalytics.NewDesignEvent("step22_level05_reach_goal");
                break;
            case "step23":
                GameAnalytics.NewDesignEvent("step23_goto_level06");
                break;
            case "step24":
                GameAnalytics.NewDesignEvent("step24_tap_to_start_level06");
                break;
            case "step25":
                GameAnalytics.NewDesignEvent("step25_level06_tutorial_message_swipe_up");
                break;
            case "step26":
                GameAnalytics.NewDesignEvent("step26_level06_tutorial_message_swipe_left");
                break;
            case "step27":
                GameAnalytics.NewDesignEvent("step27_level06_reach_goal");
                break;
            case "step28":
                GameAnalytics.NewDesignEvent("step28_goto_level07");
                break;
            case "step29":
                GameAnalytics.NewDesignEvent("");
                break;
            case "step30":
                GameAnalytics.NewDesignEvent("");
                break;
        }
    }
    #endregion

}
