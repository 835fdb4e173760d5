// Stand-in for the GameAnalytics native sender (GameAnalyticsSDK.Wrapper.GA_Wrapper): logs each event and keeps it in a list; not the real SDK.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK.Wrapper
{
    /// <summary>
    /// Each Add method formats its arguments into one line of text and hands it to Send, so events
    /// go only to SentEvents and the Unity log, where the real wrapper forwards them to the native
    /// GameAnalytics SDK.
    /// </summary>
    public static class GA_Wrapper
    {
        // Every event sent, oldest first, as logged (without the "GameAnalytics: " prefix),
        // e.g. "Progression Complete:Chapter 1:Level 2" or "Design Some event:1".
        public static readonly List<string> SentEvents = new List<string>();

        public static void AddProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03)
        {
            Send("Progression " + progressionStatus + Parts(progression01, progression02, progression03));
        }

        public static void AddProgressionEventWithScore(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score)
        {
            Send("Progression " + progressionStatus + Parts(progression01, progression02, progression03) + " score " + score);
        }

        public static void AddDesignEvent(string eventName)
        {
            Send("Design " + eventName);
        }

        public static void AddDesignEvent(string eventName, float eventValue)
        {
            Send("Design " + eventName + ":" + eventValue.ToString(CultureInfo.InvariantCulture));
        }

        public static void AddResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Send("Resource " + flowType + ":" + currency + ":" + amount.ToString(CultureInfo.InvariantCulture) + ":" + itemType + ":" + itemId);
        }

        public static void AddErrorEvent(GAErrorSeverity severity, string message)
        {
            Send("Error " + severity + ":" + message);
        }

        // Test-only: forgets the events sent so far.
        public static void ResetStandIn()
        {
            SentEvents.Clear();
        }

        static string Parts(string progression01, string progression02, string progression03)
        {
            string parts = ":" + progression01;
            if (progression02 != null) parts += ":" + progression02;
            if (progression03 != null) parts += ":" + progression03;
            return parts;
        }

        static void Send(string text)
        {
            SentEvents.Add(text);
            Debug.Log("GameAnalytics: " + text);
        }
    }
}
