/*
 * Tracks a daily login streak stored in PlayerPrefs. Check compares today's date with the last
 * stored date and acts at most once per calendar day, then advances, restarts or resets a progress
 * counter. A gap of more than one day resets progress to 1. A consecutive day increments it, and
 * going past 10 runs an achievement check and wraps back to 1. The date is saved as
 * "year-month-day" and read back by splitting on '-'.
 */
using System;
using UnityEngine;
using UnityEngine.Analytics.Experimental;

public class DailyBonusManager
{
    DateTime lastDateShown;

    public DailyBonusManager()
    {
    }

    public bool Check()
    {
        lastDateShown = lastFromPreferences();

        DateTime timeNow = DateTime.Now;
        // Dropping the time of day makes the equality test and the day difference compare calendar
        // days only.
        DateTime now = new DateTime(timeNow.Year, timeNow.Month, timeNow.Day);

        if (lastDateShown == now)
        {
            return false;
        }

        // Example: last shown on the 3rd and now the 5th gives 2 days, so progress resets; last
        // shown on the 4th gives 1 day, so it continues. A first run reads DateTime.MinValue, so
        // the gap is large and progress starts at 1.
        if (now.Subtract(lastDateShown).Days > 1)
        {
            //Reset setup
            AnalyticsEvent.Custom( "DailyBonusReset", null );
            FacebookAnalyticsManager.LogDailyBonusReset();

            PlayerPrefs.SetInt("lastBonusProgress", 1);
        } else
        {
            //Continue
            int progress = GetProgress();
            progress += 1;

            if( progress > 10 )
            {
                AchievementsManager.Instance.CheckDevoutedAchievment();
                progress = 1;
                AnalyticsEvent.Custom( "DailyBonusRestart", null );
                FacebookAnalyticsManager.LogDailyBonusRestart();
            }
            PlayerPrefs.SetInt("lastBonusProgress", progress);
        }

        // The date is stored only after progress is written, so a second call on the same day
        // returns false.
        lastToPreferences(now);

        return true;
    }

    DateTime lastFromPreferences()
    {
        string last = PlayerPrefs.GetString("lastBonusDate", string.Empty);

        if (last.Length == 0)
        {
            return DateTime.MinValue;
        }

        string[] parts = last.Split(new char[] { '-' });

        DateTime dt = new DateTime(Convert.ToInt32(parts[0]), Convert.ToInt32(parts[1]), Convert.ToInt32(parts[2]));

        return dt;
    }

    void lastToPreferences(DateTime d)
    {
        String last = d.Year.ToString() + "-" + d.Month.ToString() + "-" + d.Day.ToString();
        PlayerPrefs.SetString("lastBonusDate", last);
    }

    public int GetProgress()
    {
        return PlayerPrefs.GetInt("lastBonusProgress", 0);
    }

}
