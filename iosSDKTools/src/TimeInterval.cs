/*
 * Measures wall-clock milliseconds from UTC ticks for throttling. StartTime marks both a reusable
 * interval start and a fixed origin. IsUpdateTime and ResetTime move only the interval start,
 * while GetTime reports the time since the origin.
 */
using UnityEngine;
using System;

public class TimeInterval
{
    private long mStartTime = 0;

    private long mOrgTime = 0;

    public TimeInterval()
    {
    }

    public void StartTime()
    {
        mStartTime = DateTime.Now.ToUniversalTime().Ticks;
        mOrgTime = mStartTime;
    }

    public bool IsUpdateTime(int interval_time)
    {
        long clockTime = DateTime.Now.ToUniversalTime().Ticks;
        // Example: with an interval of 500 and 620 ms elapsed, the call returns true and restarts
        // the interval.
        if ((clockTime - mStartTime) / TimeSpan.TicksPerMillisecond >= interval_time)
        {
            mStartTime = clockTime;
            return true;
        }
        return false;
    }

    public void ResetTime()
    {
        mStartTime = DateTime.Now.ToUniversalTime().Ticks;
    }

    public int GetTime()
    {
        long clockTime = DateTime.Now.ToUniversalTime().Ticks - mOrgTime;
        return (int)(clockTime / TimeSpan.TicksPerMillisecond);
    }
}
