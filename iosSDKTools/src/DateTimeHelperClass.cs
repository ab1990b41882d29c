/*
 * Converts between clock readings and display strings: the current time as Unix epoch
 * milliseconds, a millisecond count as a day clock string, and the local date or time as text,
 * which the activity button uses to check its time window.
 */
using System;
using System.Text;

/// <summary>
/// 时间工具类
/// </summary>
 internal static class DateTimeHelperClass
{
    private static readonly DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    internal static long CurrentUnixTimeMillis()
    {
        return (long)(DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
    }

    /// <summary>
    /// 获取当前时间
    /// </summary>
    /// <returns></returns>
    public static long getCurrTimeMM
    {
        get
        {
            return CurrentUnixTimeMillis();
        }
    }

    /// <summary>
    /// 将毫秒数换算成 HH:mm:ss 的格式
    /// </summary>
    /// <param name="mm"></param>
    /// <returns></returns>
    public static string mmToTimeHHMMSS(long mm)
    {
        // A negative count skips the arithmetic and returns a fixed string.
        if (mm < 0)
        {
            return "0:00:00";
        }
        StringBuilder sb = new StringBuilder();

        long hour = mm / (60 * 60 * 1000);
        // Keeps only the hour within the day and adds a fixed eight hour offset, so an epoch count
        // reads as that offset's clock; e.g. 3,723,000 ms gives hour 1, then 9, and the result
        // "09:02:03".
        hour = (hour % 24 + 8) % 24;
       
        long minute = (60 + mm / (60 * 1000)) % 60;
        long second = (60 + mm / 1000) % 60;

        sb.Append(hour < 10 ? "0" + hour : "" + hour);
        sb.Append(":");
        sb.Append(minute < 10 ? "0" + minute : "" + minute);
        sb.Append(":");
        sb.Append(second < 10 ? "0" + second : "" + second);

        return sb.ToString();
    }

    /// <summary>
    /// 获取当前日期，格式：2013-01-14 14:33:20
    /// </summary>
    /// <returns></returns>
    public static string GetCurrentYMD()
    {
        return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
    }

    /// <summary>
    /// 获取当前日期，格式：14:33:20
    /// </summary>
    /// <returns></returns>
    public static string GetCurrentHMS()
    {
        return DateTime.Now.ToLongTimeString();
    }
}
