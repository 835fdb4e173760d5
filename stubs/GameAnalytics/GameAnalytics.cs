// Stand-in for the GameAnalytics SDK facade (GameAnalyticsSDK.GameAnalytics and its enums); not the real SDK.
using GameAnalyticsSDK.Events;
using GameAnalyticsSDK.Wrapper;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Start, Complete, Fail }

    public enum GAResourceFlowType { Source }

    public enum GAErrorSeverity { Error }

    // Hands each event to the forwarders in src/GameAnalyticsSDK/Events; errors go to GA_Wrapper directly.
    public static class GameAnalytics
    {
        // Nothing to set up: GA_Wrapper keeps the events in memory.
        public static void Initialize()
        {
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            GA_Progression.NewEvent(progressionStatus, progression01);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
        {
            GA_Progression.NewEvent(progressionStatus, progression01, progression02);
        }

        public static void NewDesignEvent(string eventName)
        {
            GA_Design.NewEvent(eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            GA_Design.NewEvent(eventName, eventValue);
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            GA_Resource.NewEvent(flowType, currency, amount, itemType, itemId);
        }

        public static void NewErrorEvent(GAErrorSeverity severity, string message)
        {
            GA_Wrapper.AddErrorEvent(severity, message);
        }
    }
}
