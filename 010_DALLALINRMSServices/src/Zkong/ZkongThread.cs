/*
 * Holds pending price-tag pushes under one lock, keeping at most one entry per bill. Add drops any
 * older entry with the same ConsumptionId and appends the new one at the tail. Pop only peeks at
 * the head, so an item stays there until RemoveQueue is given that same object, which leaves a
 * failed push in place to be tried again.
 */
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 智控电子价签推送队列：数据同步时加入，推送线程逐个取出，推送成功后移除
    /// </summary>
    public class ZkongThread
    {
        private static readonly ZkongThread _instance = new ZkongThread();

        private readonly List<ZkongQuene> _queue = new List<ZkongQuene>();
        private readonly object _lock = new object();

        public static ZkongThread Instance
        {
            get { return _instance; }
        }

        private ZkongThread()
        {
        }

        /// <summary>
        /// 加入队列；同一账单尚未推送的旧状态由新状态替换
        /// </summary>
        public void Add(ZkongQuene item)
        {
            if (item == null)
            {
                return;
            }
            lock (_lock)
            {
                _queue.RemoveAll(o => o.ConsumptionId == item.ConsumptionId);
                _queue.Add(item);
            }
        }

        /// <summary>
        /// 取队首项(不移除)，队列为空时返回 null
        /// </summary>
        public ZkongQuene Pop()
        {
            lock (_lock)
            {
                return _queue.FirstOrDefault();
            }
        }

        /// <summary>
        /// 推送成功后移除
        /// </summary>
        public void RemoveQueue(ZkongQuene item)
        {
            lock (_lock)
            {
                // Removal is by object reference, since ZkongQuene does not override Equals. If
                // Add has replaced a popped item with a newer state for the same bill, removing
                // the old object finds nothing, and the newer state stays queued.
                _queue.Remove(item);
            }
        }

        /// <summary>
        /// 队列中的项数
        /// </summary>
        public int Count
        {
            get
            {
                lock (_lock)
                {
                    return _queue.Count;
                }
            }
        }
    }
}
