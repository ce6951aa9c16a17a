/*
 * In-process publish/subscribe over one static event: Send hands an event name and payload to
 * every subscriber of Received, one handler at a time on the sender's thread.
 */
using System;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 程序内消息：发送者按事件名称发送，界面等订阅 Received 后按名称处理
    /// </summary>
    public static class MsgEvent
    {
        /// <summary>
        /// 收到消息（事件名称、数据）
        /// </summary>
        public static event Action<string, object> Received;

        /// <summary>
        /// 发送消息；订阅者的异常记录日志，不影响发送者
        /// </summary>
        public static void Send(string eventName, object data)
        {
            // Copying the delegate first means subscribers added or removed during sending do not
            // affect this round, and the null check cannot race with the last unsubscribe.
            Action<string, object> handlers = Received;
            if (handlers == null)
            {
                return;
            }
            // Handlers are called one by one instead of through the multicast delegate, so an
            // exception in one is logged and the remaining handlers still run.
            foreach (Action<string, object> handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(eventName, data);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("处理消息" + eventName + "出错", ex);
                }
            }
        }
    }
}
