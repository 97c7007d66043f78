/*
 * Estimates the current server time from the last value set plus the local time elapsed since
 * then, clamped to between zero and 24 hours.
 */
using UnityEngine;
using System;

public class DRServerTime
{
    private static DateTime _lastServerTime;
    public static DateTime Time
    {
        get
        {
            // Example: 5 local minutes after a set, this returns the stored time plus 5 minutes.
            // If the local clock moved backwards, the elapsed time clamps to zero.
            var subTimeSpan = DateTime.Now - _lastLocalTime;
            if (maxTimeSpan < subTimeSpan)
            {
                subTimeSpan = maxTimeSpan;
            }
            else if (subTimeSpan < minTimeSpan)
            {
                subTimeSpan = minTimeSpan;
            }

            return _lastServerTime + subTimeSpan;
        }

        set
        {
            _lastServerTime = value;
            _lastLocalTime = DateTime.Now;
        }
    }
    private static DateTime _lastLocalTime;
    private static TimeSpan minTimeSpan = new TimeSpan(0, 0, 0);
    private static TimeSpan maxTimeSpan = new TimeSpan(24, 0, 0);
}
