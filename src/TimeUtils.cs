/*
 * Formats countdowns for TextMesh Pro, with unit letters shrunk by size tags. It also converts
 * between DateTime and epoch milliseconds. Countdowns, end times and reset times are measured from
 * ServerTimeUTC, which comes from the NKTimer singleton. The daily reset time is midnight UTC plus
 * the configured hour offset.
 */
using System;
using Renromex.Framework.LiNK.SKU;
using Renromex.Framework.Utils;
using UnityEngine;

/// <summary>
/// Extends DateTime and TimeSpan for the usecase of this project.
/// </summary>
public class TimeUtils
{
    /// <summary>
    /// Percent size used for the unit letters inside the rich-text tags.
    /// </summary>
    private const int timeSymbolSize = 75;

    /// <summary>
    /// Gets a formatted string from a time period.
    /// </summary>
    /// <param name="t">TimeSpan to convert</param>
    /// <returns>Formatted string</returns>
    public static string TimeRemainingToTKFormat(TimeSpan t)
    {
        // Spans of a day or more show the two largest units. For example, 9 days 5 hours gives
        // weks 1 and days 2, so "1w 2d". 2 days 3 hours gives "2d 3hrs".
        if (t.TotalDays >= 1)
        {
            string symbolTag = "<size=" + timeSymbolSize + "%>";
            string resetTag = "<size=100%>";

            int weks = (int)(t.TotalDays / 7);
            int days = (int)(t.TotalDays - weks * 7);

            if (weks >= 1)
            {
                return weks + symbolTag + "w" + resetTag + (days != 0 ? " " + days + symbolTag + "d" + resetTag : string.Empty);
            }
            else
            {
                return days + symbolTag + "d" + resetTag + (t.Hours != 0 ? " " + t.Hours + symbolTag + "hr" + (t.Hours >= 2 ? "s" : "") + resetTag : string.Empty);
            }
        }
        else if (t.TotalHours >= 1)
        {
            // Between one and 24 hours, the result is a clock form: 1h 5m 9s gives "1:05:09".
            return String.Format("{0:0}:{1:00}:{2:00}", (int)t.TotalHours, t.Minutes, t.Seconds);
        }
        else if (t.TotalSeconds >= 1)
        {
            // Under an hour: 65 seconds gives "1:05". Spans under one second, and negative spans,
            // give "0:00".
            return String.Format("{0:0}:{1:00}", t.Minutes, t.Seconds);
        }
        else
        {
            return "0:00";
        }
    }

    /// <summary>
    /// Shows the largest non-zero unit and, when non-zero, the next one down. For example, 1h 30m
    /// 10s gives "1hr 30m". Negative spans fail every test and give "0s".
    /// </summary>
    public static string TimeRemainingToTKSentenceFormat(TimeSpan t)
    {
        string symbolTag = "<size=" + timeSymbolSize + "%>";
        string resetTag = "<size=100%>";

        int weks = (int)(t.TotalDays / 7);
        int days = (int)(t.TotalDays - weks * 7);

        if (weks >= 1)
        {
            return weks + symbolTag + "w" + resetTag + (days != 0 ? " " + days + symbolTag + "d" + resetTag : string.Empty);
        }
        else if (days >= 1)
        {
            return days + symbolTag + "d" + resetTag + (t.Hours != 0 ? " " + t.Hours + symbolTag + "hr" + (t.Hours >= 2 ? "s" : "") + resetTag : string.Empty);
        }
        else if (t.Hours >= 1)
        {
            return t.Hours + symbolTag + "hr" + (t.Hours >= 2 ? "s" : "") + resetTag + (t.Minutes != 0 ? " " + t.Minutes + symbolTag + "m" + resetTag : string.Empty);
        }
        else if (t.Minutes >= 1)
        {
            return t.Minutes + symbolTag + "m" + resetTag + (t.Seconds != 0 ? " " + t.Seconds + symbolTag + "s" + resetTag : string.Empty);
        }
        else if (t.Seconds >= 1)
        {
            return t.Seconds + symbolTag + "s" + resetTag;
        }
        else
        {
            return "0s";
        }
    }

    /// <summary>
    /// Treats the value as milliseconds since the Unix epoch. The result has an unspecified
    /// DateTimeKind.
    /// </summary>
    public static DateTime DateTimeFromEpochTime(double ticks)
    {
        var epoch = new DateTime(1970, 1, 1);
        epoch = epoch.AddMilliseconds(ticks);

        return epoch;
    }

    /// <summary>
    /// The Kind of dt is not checked or converted before the epoch is subtracted.
    /// </summary>
    public static double EpochTimeFromDateTime(DateTime dt)
    {
        DateTime epochDT = new DateTime(1970, 1, 1);
        return dt.Subtract(epochDT).TotalMilliseconds;
    }

    /// <summary>
    /// Positive while the end time is still ahead of the server clock.
    /// </summary>
    public static TimeSpan GetTimeRemainning(DateTime endTimeUTC)
    {
        return endTimeUTC - ServerTimeUTC;
    }

    public static TimeSpan GetTimePast(DateTime endTimeUTC)
    {
        return ServerTimeUTC - endTimeUTC;
    }

    public static DateTime GetEndTimeUTC(TimeSpan duration)
    {
        return ServerTimeUTC + duration;
    }

    public static DateTime ServerTimeUTC
    {
        get
        {
            return NKDontDestroySingleton<NKTimer>.getSingleton().EstimatedServerUTC;
        }
    }

    /// <summary>
    /// Takes today's server date at 00:00 plus the configured hour offset. If that moment has
    /// already passed, it moves a day ahead. With an offset of 2, a server time of 01:00 gives
    /// 02:00 today, and 03:00 gives 02:00 tomorrow.
    /// </summary>
    public static DateTime GetNextMidnightDateTime()
    {
        DateTime nextMidnight = ServerTimeUTC.Subtract(ServerTimeUTC.TimeOfDay) + TimeSpan.FromHours(NKDontDestroySingleton<SKUSettingsManager>.getSingleton().GameConfig.dailyResetTimeUTCOffsetHours);
        
        if (nextMidnight > ServerTimeUTC)
            return nextMidnight;

        return nextMidnight + TimeSpan.FromHours(24.0f);
    }

    public static DateTime GetNextWeekDateTime(DayOfWeek day)
    {
        DateTime nextDay = GetNextMidnightDateTime();
        // Counts days forward to the requested weekday, from 0 to 6. For example, a next reset on
        // Friday with Monday requested gives (1 - 5 + 7) % 7 = 3.
        int daysUntilSummonersDayReset = ((int)day - (int)nextDay.DayOfWeek + 7) % 7;

        return nextDay.AddDays(daysUntilSummonersDayReset);
    }

    /// <summary>
    /// Any date within the first year after DateTime.MinValue counts as a minimum, unset date.
    /// </summary>
    public static bool IsMinDate(DateTime date)
    {
        return date < DateTime.MinValue.AddYears(1);
    }

}
