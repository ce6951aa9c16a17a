/*
 * Keeps a process-wide list of pending wine storage and pickup SMS messages, guarded by a single
 * lock. Send takes one message per call and delivers it through ROMStoreWineProxy. A message that
 * throws while sending puts itself back on the list until it has failed more than 10 times.
 */
namespace DALLALIN.RMS.Services.PadApi
{
    using DALLALIN.RMS.Business;
    using DALLALIN.RMS.DTO.DataModel;
    using DALLALIN.RMS.Infrastructure;
    using System;
    using System.Collections.Generic;

    public static class WineStoreSmsHandle
    {
        private static readonly object locker = new object();
        /// <summary>
        /// Shared by all threads, and every access goes through the lock held on locker.
        /// </summary>
        private static List<ISmsData> _sendList = new List<WineStoreSmsHandle.ISmsData>();

        public static void Enqueue(ISmsData data)
        {
            lock (locker)
            {
                _sendList.Add(data);
            }
        }

        public static ISmsData Dequeue()
        {
            lock (locker)
            {
                if (_sendList.Count > 0)
                {
                    // Takes the most recently added message, so retried messages come out before
                    // older ones.
                    var data = _sendList[_sendList.Count - 1];
                    _sendList.Remove(data);
                    return data;
                }
            }
            return null;
        }

        public static void Send()
        {
            try
            {
                // Handles at most one message per call, and callers must keep calling it to drain
                // the list.
                var smsData = Dequeue();
                if (smsData != null)
                {
                    smsData.Send();
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("发送短信异常", ex);
            }
        }

        public class WineSaveSmsData : ISmsData
        {
            public string Name { get; set; }
            public string Phone { get; set; }
            public string StoreNo { get; set; }
            public string StoreInfo { get; set; }
            public string StoreArea { get; set; }
            public string ExpireDate { get; set; }

            public int DataType { get { return 1; } }

            public int ErrorTimes { get; set; }

            public void Send()
            {
                try
                {
                    // Numbers that are not 11 characters starting with "1" are dropped silently,
                    // with no error count and no retry.
                    if (string.IsNullOrWhiteSpace(Phone) || Phone.Length != 11 || (!Phone.StartsWith("1")))
                    {
                        return;
                    }
                    ROMStoreWineProxy.Instance.SendStoreWineSms(Name, Phone, StoreNo, StoreInfo, StoreArea, ExpireDate);
                }
                catch ( Exception ex)
                {
                    // The count rises on each failure. After the 11th failure it is 11 (over 10)
                    // and the message is dropped, so there are at most 11 attempts.
                    ErrorTimes++;
                    LogUtil.Error("发送短信错误", ex);
                    if ( ErrorTimes > 10  )
                    {
                        LogUtil.Error( "尝试发送短信错误次数大于10次，不再发送");
                        return;
                    }
                    // Goes back on the shared list and is retried by a later Send call.
                    Enqueue(this);
                }
            }
        }

        public class WineFetchSmsData : ISmsData
        {
            public string Name { get; set; }
            public string Phone { get; set; }
            public string TakeNo { get; set; }
            public string TakeInfo { get; set; }
            public string StoreArea { get; set; }

            public int DataType { get { return 2; } }

            public int ErrorTimes { get; set; }

            public void Send()
            {
                try
                {
                    // Uses the same phone rule as the storage message, so invalid numbers are
                    // skipped without a retry.
                    if (string.IsNullOrWhiteSpace(Phone) || Phone.Length != 11 || (!Phone.StartsWith("1")))
                    {
                        return;
                    }
                    ROMStoreWineProxy.Instance.SendTakeWineSms(Name, Phone, TakeNo, TakeInfo, StoreArea);
                }
                catch (Exception ex)
                {
                    ErrorTimes++;
                    LogUtil.Error("发送短信错误", ex);
                    // Uses the same limit of more than 10 failures as WineSaveSmsData.
                    if (ErrorTimes > 10)
                    {
                        LogUtil.Error("尝试发送短信错误次数大于10次，不再发送");
                        return;
                    }
                    Enqueue(this);
                }
            }
        }


        /// <summary>
        /// A queued message that knows how to deliver itself and keeps its own failure count, which
        /// the retry limit reads.
        /// </summary>
        public interface ISmsData
        {
            int DataType { get; }

            int ErrorTimes { get; set; }

            void Send();
        }
    }
}
