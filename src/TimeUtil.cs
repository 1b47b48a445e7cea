/*
 * Keeps the client in step with the server clock by storing their difference, then converts
 * between local, UTC and server-aligned times, between DateTime and the second-precision datetime
 * type, and into display text. CalcCSTimeDiff must run with a server timestamp before conversions
 * are server-aligned; until then the offset is zero.
 */
using System;
using UnityEngine;
public class TimeUtil
{
    public static TimeSpan mCSTimeDiff;
    public static long csTimeDiffTicks { get { return mCSTimeDiff.Ticks; } }
    /// <summary>
    /// Server time is milliseconds since the Unix epoch. The offset is cleared first because
    /// Local2GMT() subtracts it, so client_date is the raw UtcNow. If the client runs 5 s ahead,
    /// the offset becomes +5 s and later Local2GMT() calls land on server time.
    /// </summary>
    public static void CalcCSTimeDiff(long server_time_milliseconds)
    {
        mCSTimeDiff = TimeSpan.Zero;
        System.DateTime server_date = TimeUtil.BaseTime.AddMilliseconds(server_time_milliseconds);
        System.DateTime client_date = TimeUtil.Local2GMT();
        mCSTimeDiff = client_date - server_date;
    }

    public static DateTime FinishTime = new DateTime(1900, 1, 1, 0, 0, 0);

    public static DateTime BaseTime = new System.DateTime(1970, 1, 1, 0, 0, 0);
    /// <summary>
    /// Both conversions copy fields down to the second, so milliseconds are dropped and the
    /// DateTime built here has Unspecified kind.
    /// </summary>
    public static System.DateTime GetDateTime(datetime time)
    {
        return new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second);
    }

    public static datetime GetDateTime(System.DateTime _time)
    {
        return new datetime()
            {
                Year = _time.Year,
                Month = _time.Month,
                Day = _time.Day,
                Hour = _time.Hour,
                Minute = _time.Minute,
                Second = _time.Second
            };
    }

    /// <summary>
    /// The input kind is overwritten with Utc before ToLocalTime, then the offset is added so the
    /// result reads on the client's own clock.
    /// </summary>
    public static DateTime GMT2Local(DateTime gmt)
    {
        DateTime gmtDateTime = DateTime.SpecifyKind(gmt, DateTimeKind.Utc);
        DateTime local = gmtDateTime.ToLocalTime();
        return local + mCSTimeDiff;
    }
    public static DateTime GMT2Local(datetime gmtSrv)
    {
        DateTime gmt = GetDateTime(gmtSrv);
        return GMT2Local(gmt);
    }

    public static DateTime GMT2Local(string strgmt)
    {
        // Parse follows the current culture; whatever kind it returns is replaced by Utc in the
        // overload above.
        DateTime gmt = System.DateTime.Parse(strgmt);
        return GMT2Local(gmt);
    }

    public static DateTime Local2GMT(DateTime local)
    {
        DateTime localDateTime = DateTime.SpecifyKind(local, DateTimeKind.Local);
        DateTime gmt = localDateTime.ToUniversalTime();
        return gmt - mCSTimeDiff;
    }

    public static DateTime Local2GMT()
    {
        return DateTime.UtcNow - mCSTimeDiff;
    }
    /// <summary>
    /// Same as Local2GMT() with milliseconds cut off.
    /// </summary>
    public static DateTime Local2GMT_Seconds()
    {
        DateTime _t = DateTime.UtcNow - mCSTimeDiff;
        return new DateTime(_t.Year, _t.Month, _t.Day, _t.Hour, _t.Minute, _t.Second);
    }
    public static DateTime Local2GMT(int addSeconds)
    {
        TimeSpan ts = new TimeSpan(0, 0, addSeconds);
        return DateTime.UtcNow - mCSTimeDiff + ts;
    }



    public static string EndFormat(DateTime end)
    {
        // end is compared with server-aligned UTC now, so it must be given on that clock.
        TimeSpan span = end - Local2GMT();
        return Format(span);
    }
    public static string Format(TimeSpan timeSpan)
    {
        return StringFormatUtil.TimeToString(timeSpan, 2);
    }

    public static string Format(int seconds)
    {
        return Format(new TimeSpan(seconds * TimeSpan.TicksPerSecond));
    }



    public static int GetIntervalMinutes(DateTime laterTime, DateTime earlyTime)
    {
        // Rounds up, so 90 s gives 1.5 and returns 2, while -90 s gives -1.5 and returns -1.
        return (Mathf.CeilToInt(Convert.ToSingle((laterTime - earlyTime).TotalMinutes)));
    }



}
