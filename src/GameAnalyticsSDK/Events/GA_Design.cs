using GameAnalyticsSDK.Wrapper;

namespace GameAnalyticsSDK.Events
{
    /// <summary>
    /// Static forwarder for design events to GA_Wrapper, with no checks of its own.
    /// </summary>
    public static class GA_Design
    {
        /// <summary>
        /// Add a new design event with the supplied eventName and value to the default GameAnalytics instance
        /// </summary>
        /// <param name="eventName">Event name</param>
        /// <param name="eventValue">Event value</param>
        public static void NewEvent(string eventName, float eventValue)
        {
            CreateNewEvent(eventName, eventValue);
        }

        /// <summary>
        /// Add a new design event with the supplied eventName to the default GameAnalytics instance
        /// </summary>
        /// <param name="eventName">Event name</param>
        public static void NewEvent(string eventName)
        {
            CreateNewEvent(eventName);
        }

        private static void CreateNewEvent(string eventName, float? eventValue = null)
        {

            // A missing value calls the value-less AddDesignEvent instead of sending 0, so "no
            // value" and 0 stay distinct.
            if (eventValue != null)
            {
                GA_Wrapper.AddDesignEvent(eventName, (float)eventValue);
            }
            else
            {
                GA_Wrapper.AddDesignEvent(eventName);
            }
        }
    }
}
