/*
 * Formats durations and signed numbers for display, using localized templates for time units, and
 * strips NGUI colour tags from text.
 */
using I2.Loc;
using System;
using UnityEngine;

public static class StringFormatUtil
{
    public static string TimeToString(int d, int h, int m, int s)
    {
        var ts = new TimeSpan(d, h, m, s);
        return TimeToString(ts);
    }

    public static string TimeToString(TimeSpan time, int pricision = 2)
    {
        // Rounds up to whole seconds, so 1.2 s shows as 2 s.
        var exceedSeconds = Mathf.CeilToInt(Convert.ToSingle(time.TotalSeconds));
        time = new TimeSpan(0, 0, exceedSeconds);
        string strTime = string.Empty;
        // Counts the units written. At most pricision units appear, largest first, and zero units
        // are skipped without counting, so 1 d 0 h 5 m 7 s at precision 2 shows days and minutes.
        int pappedCount = 0;

        if (time.Days > 0 && pappedCount < pricision)
        {
            pappedCount++;
            strTime += string.Format(ScriptLocalization.Get("D".ToString()), time.Days);
        }

        if (time.Hours > 0 && pappedCount < pricision)
        {
            pappedCount++;
            strTime += string.Format(ScriptLocalization.Get("H".ToString()), time.Hours);
        }

        if (time.Minutes > 0 && pappedCount < pricision)
        {
            pappedCount++;
            strTime += string.Format(ScriptLocalization.Get("M".ToString()), time.Minutes);
        }

        if (time.Seconds > 0 && pappedCount < pricision)
        {
            pappedCount++;
            strTime += string.Format(ScriptLocalization.Get("S".ToString()), time.Seconds);
        }

        // A positive total always has a nonzero unit after rounding, so this branch is reached
        // only when pricision is 0 or less.
        if (strTime.Equals(string.Empty) && time.TotalSeconds > 0)
        {
            strTime += string.Format(ScriptLocalization.Get("S".ToString()), 1);
        }

        return strTime.Trim();
    }

    public static string NumberToString(long num)
    {
        // Positive values get a leading plus and group separators; zero takes its own section
        // and prints "0".
        return num.ToString("+#,#;-#,#,0;0");
    }

    public static string WipeoffColor(string str)
    {
        // Removes bracketed letter-and-digit tags such as [ff0000] or [b]; the second pattern
        // removes the [-] that closes a colour.
        str = System.Text.RegularExpressions.Regex.Replace(str, @"\[{1}[A-Za-z0-9]*\]{1}", string.Empty);
        str = System.Text.RegularExpressions.Regex.Replace(str, @"\[{1}-\]{1}", string.Empty);
        return str;
    }
}
