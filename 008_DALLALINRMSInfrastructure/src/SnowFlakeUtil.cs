/*
 * Generates 64-bit ids from one process-wide state. InitIdWorker sets the machine and data-center
 * numbers. Then each GetId call, under a shared lock, reads the millisecond clock, raises or
 * resets a per-millisecond counter, and packs time, data center, machine and counter into one
 * long. Ids made before InitIdWorker use 0 for both numbers, since static fields start at 0.
 * GetIdStr is the decimal text of the same value.
 */
using System;
using System.Threading;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 雪花算法ID：41位毫秒时间 + 5位数据中心 + 5位机器 + 12位序号
    /// </summary>
    public static class SnowFlakeUtil
    {
        private const long TWEPOCH = 1288834974657L;
        private const int WORKER_ID_BITS = 5;
        private const int DATACENTER_ID_BITS = 5;
        private const int SEQUENCE_BITS = 12;
        /// <summary>
        /// Both 5-bit ranges share this limit: -1 shifted left by 5 has its low 5 bits clear, and
        /// XOR with -1 turns those bits on, giving 31.
        /// </summary>
        private const long MAX_ID = -1L ^ (-1L << WORKER_ID_BITS);
        private const int WORKER_ID_SHIFT = SEQUENCE_BITS;
        private const int DATACENTER_ID_SHIFT = SEQUENCE_BITS + WORKER_ID_BITS;
        private const int TIMESTAMP_SHIFT = SEQUENCE_BITS + WORKER_ID_BITS + DATACENTER_ID_BITS;
        /// <summary>
        /// The same construction with 12 bits gives 4095, the largest counter value within one
        /// millisecond.
        /// </summary>
        private const long SEQUENCE_MASK = -1L ^ (-1L << SEQUENCE_BITS);

        private static readonly object _lockObject = new object();
        private static long _workerId;
        private static long _datacenterId;
        private static long _sequence;
        private static long _lastTimestamp = -1L;

        /// <summary>
        /// 设置本机的机器号和数据中心号（各 0-31），各终端不能相同
        /// </summary>
        public static void InitIdWorker(int workerId, int datacenterId)
        {
            if (workerId < 0 || workerId > MAX_ID || datacenterId < 0 || datacenterId > MAX_ID)
            {
                throw new ArgumentException(string.Format("机器号和数据中心号须在0到{0}之间", MAX_ID));
            }
            lock (_lockObject)
            {
                _workerId = workerId;
                _datacenterId = datacenterId;
            }
        }

        /// <summary>
        /// 生成新的ID
        /// </summary>
        public static long GetId()
        {
            lock (_lockObject)
            {
                long timestamp = CurrentMillis();
                if (timestamp < _lastTimestamp)
                {
                    // The clock went back: wait until it passes the last time used.
                    while (timestamp <= _lastTimestamp)
                    {
                        Thread.Sleep(1);
                        timestamp = CurrentMillis();
                    }
                }
                if (timestamp == _lastTimestamp)
                {
                    // The 4096th id in one millisecond wraps the counter to 0. The loop below then
                    // spins until the clock moves on, so that 0 is paired with a new timestamp and
                    // no id repeats.
                    _sequence = (_sequence + 1) & SEQUENCE_MASK;
                    if (_sequence == 0)
                    {
                        while (timestamp <= _lastTimestamp)
                        {
                            timestamp = CurrentMillis();
                        }
                    }
                }
                else
                {
                    _sequence = 0;
                }
                _lastTimestamp = timestamp;
                // Example: with 1000 ms since TWEPOCH, data center 1, machine 3 and counter 5,
                // this is (1000<<22)|(1<<17)|(3<<12)|5 = 4194447365.
                return ((timestamp - TWEPOCH) << TIMESTAMP_SHIFT) | (_datacenterId << DATACENTER_ID_SHIFT) | (_workerId << WORKER_ID_SHIFT) | _sequence;
            }
        }

        /// <summary>
        /// 生成新的ID（文本）
        /// </summary>
        public static string GetIdStr()
        {
            return GetId().ToString();
        }

        private static long CurrentMillis()
        {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }
    }
}
