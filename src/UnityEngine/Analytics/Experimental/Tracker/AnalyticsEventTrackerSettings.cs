/*
 * Holds the parameter and trigger-rule caps, 10 and 5, as static readonly values.
 */
using UnityEngine.Serialization;

namespace UnityEngine.Analytics.Experimental.Tracker
{
    public static class AnalyticsEventTrackerSettings
    {
        public static readonly int paramCountMax = 10;
        public static readonly int triggerRuleCountMax = 5;
    }
}
