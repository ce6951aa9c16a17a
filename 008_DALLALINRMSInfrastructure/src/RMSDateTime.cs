/*
 * Keeps one process-wide offset between server time and the local clock. InitDateTime sets it and
 * every Now reading adds it, so until InitDateTime is called Now equals the local time.
 */
using System;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 系统时间：以服务器（数据库）时间为准，记录与本机时间的差值
    /// </summary>
    public static class RMSDateTime
    {
        private static TimeSpan _offset = TimeSpan.Zero;

        /// <summary>
        /// 最小时间，表示未设置
        /// </summary>
        public static DateTime MinValue
        {
            get { return DateTime.MinValue; }
        }

        /// <summary>
        /// 当前系统时间（本机时间加上与服务器的差值）
        /// </summary>
        public static DateTime Now
        {
            get { return DateTime.Now.Add(_offset); }
        }

        /// <summary>
        /// 当前系统时间，同 Now
        /// </summary>
        public static DateTime GetTime()
        {
            return Now;
        }

        /// <summary>
        /// 以服务器时间校正系统时间
        /// </summary>
        public static void InitDateTime(DateTime serverTime)
        {
            // For example, a server time of 10:00:05 while the local clock reads 10:00:00 gives +5
            // s. Later changes to the local clock shift Now by the same amount.
            _offset = serverTime - DateTime.Now;
        }
    }
}
