/*
 * Static helpers pass game events to the Facebook SDK through FB.LogAppEvent. Each helper builds a
 * fresh parameter dictionary with one or two string or int entries. Level events share the
 * "fb_level" key. Item events pass the quantity as the event's numeric value, cast to float,
 * instead of as a parameter. The daily bonus reset and restart events carry no parameters. No
 * state is kept between calls, so the helpers can be called in any order.
 */
using Facebook.Unity;
using System.Collections.Generic;

public class FacebookAnalyticsManager
{
    /// <summary>
    /// Uses the SDK's predefined AchievedLevel event name, while the start, fail and abort events
    /// use custom string names.
    /// </summary>
    public static void LogAchievedLevelEvent(string level)
    {
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();
        eventParameters["fb_level"] = level;

        FB.LogAppEvent(
        AppEventName.AchievedLevel,
        parameters: eventParameters
        );
    }

    public static void LogLevelStartEvent(string level)
    {
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();
        eventParameters["fb_level"] = level;

        FB.LogAppEvent(
        "Started Level",
        parameters: eventParameters
        );
    }

    public static void LogFailedLevelEvent(string level)
    {
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();
        eventParameters["fb_level"] = level;

        FB.LogAppEvent(
        "Failed Level",
        parameters: eventParameters
        );
    }

    public static void LogAbortedLevelEvent(string level)
    {
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();
        eventParameters["fb_level"] = level;

        FB.LogAppEvent(
        "Aborted Level",
        parameters: eventParameters
        );
    }

    public static void LogWheelEvent(string result)
    {
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();
        eventParameters["result"] = result;

        FB.LogAppEvent(
        "Wheel Of Fortune",
        parameters: eventParameters
        );
    }

    public static void LogDailyBonusAquired(int day)
    {
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();
        // The day number is stored as an int parameter rather than as a string.
        eventParameters["day"] = day;

        FB.LogAppEvent(
        "Daily Bonus Aquired",
        parameters: eventParameters
        );
    }

    public static void LogDailyBonusReset()
    {
        FB.LogAppEvent(
        "Daily Bonus Reset"
        );
    }

    public static void LogDailyBonusRestart() {
        FB.LogAppEvent(
        "Daily Bonus Restart"
        );
    }

    public static void LogChestOpenedEvent(int stars)
    {
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();
        // The star count is logged under the key "starts".
        eventParameters["starts"] = stars;

        FB.LogAppEvent(
        "Chest Opened",
        parameters: eventParameters
        );
    }

    public static void LogRewardedAdOffered(string type)
    {
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();
        eventParameters["type"] = type;

        FB.LogAppEvent(
        "Special Ad Offered",
        parameters: eventParameters
        );
    }

    public static void LogRewardedAdShown(string type)
    {
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();
        eventParameters["type"] = type;

        FB.LogAppEvent(
        "Rewarded Ad Shown",
        parameters: eventParameters
        );
    }

    public static void LogItemAquired( string item, string context, int quantity )
    {
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();
        eventParameters["item"] = item;
        eventParameters["context"] = context;

        // The quantity is passed as the event's float value-to-sum argument rather than as a named
        // parameter.
        FB.LogAppEvent(
        "Item Aquired",
        (float)quantity,
        parameters: eventParameters
        );
    }

    /// <summary>
    /// Has the same shape as LogItemAquired but records the level under "fb_level" instead of a
    /// context, and logs under "Item Spent".
    /// </summary>
    public static void LogDPSpent(string item, string level, int quantity)
    {
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();
        eventParameters["item"] = item;
        eventParameters["fb_level"] = level;

        FB.LogAppEvent(
        "Item Spent",
        (float) quantity,
        parameters: eventParameters
        );
    }
}
