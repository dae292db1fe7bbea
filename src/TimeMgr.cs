/*
 * Static time helpers: a Unix stamp taken in UTC, and a weekend-evening check on the device's
 * local clock.
 */
using System;

namespace TaltaNex
{
    public static class TimeMgr
    {
        /// <summary>
        /// 当前Unix时间戳：true为秒，false为毫秒（超出int，只留低32位，相减仍可得24天内的间隔）。
        /// </summary>
        public static int GetCurStamp(bool seconds)
        {
            DateTimeOffset now = DateTimeOffset.UtcNow;
            return unchecked((int)(seconds ? now.ToUnixTimeSeconds() : now.ToUnixTimeMilliseconds()));
        }

        //未成年人可玩的时间：周五、周六、周日的20:00-21:00
        public static bool IsTeenagerTime()
        {
            DateTime now = DateTime.Now;
            bool day = now.DayOfWeek == DayOfWeek.Friday || now.DayOfWeek == DayOfWeek.Saturday || now.DayOfWeek == DayOfWeek.Sunday;
            // Hour 20 covers 20:00:00 up to 20:59:59.
            return day && now.Hour == 20;
        }
    }
}
