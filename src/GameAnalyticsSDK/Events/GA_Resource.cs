using GameAnalyticsSDK.Wrapper;

namespace GameAnalyticsSDK.Events
{
    /// <summary>
    /// Static forwarder for resource events. All five arguments go to GA_Wrapper.AddResourceEvent
    /// unchanged, with no checks here.
    /// </summary>
    public static class GA_Resource
    {
        /// <summary>
        /// Adds a new resource event with the supplied properties to the default GameAnalytics instance
        /// </summary>
        /// <param name="flowType">Flow type.</param>
        /// <param name="currency">Currency.</param>
        /// <param name="amount">Amount.</param>
        /// <param name="itemType">Item type.</param>
        /// <param name="itemId">Item identifier.</param>
        public static void NewEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            GA_Wrapper.AddResourceEvent(flowType, currency, amount, itemType, itemId);
        }
    }
}
