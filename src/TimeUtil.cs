using System;
using UnityEngine;

public class TimeData
{
    public int Year;
    public int Mouth;
    public int Day;
}
public class TimeUtil : MonoBehaviour
{
    /// <summary>
    /// Milliseconds since the epoch, in UTC, so daylight saving time does not shift it.
    /// </summary>
    public static long GetNowTimeFrom1970()
    {
        DateTime dt1970 = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        return (long)(DateTime.UtcNow - dt1970.ToUniversalTime()).TotalMilliseconds;
    }
}
