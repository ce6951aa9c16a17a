/*
 * Offers the SMS features as a singleton front over SmsBiz and runs two blocking loops.
 * StartSendSmsTask polls the database send queue and merges queued messages with the same text
 * into one multi-recipient request held in the static _queueSms. It sends each request through the
 * configured supplier service and writes the result back onto the original queued rows.
 * StartRemindTask clears the send box, then checks reservation-arrival auto sending every few
 * minutes. Most instance methods forward to SmsBiz; the template type and template methods add
 * serial numbering and soft deletion through StatusCode.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.Sms;
using DALLALIN.RMS.DTO.Common;
using DALLALIN.RMS.Infrastructure;
using System.Collections.Generic;
using System.Data;
using System;

using System.Linq;
using System.Threading;
using DALLALIN.RMS.DTO.SMS;

namespace DALLALIN.RMS.Services
{
    public class SmsService : BaseService
    {
        private static SmsService _instance;

        //锁
        private static object _lock = new object();

        //临时存放库存数据队列
        static Queue<Tuple<SmsQuequeInfo, List<SmsQuequeInfo>>> _queueSms = new Queue<Tuple<SmsQuequeInfo, List<SmsQuequeInfo>>>();

        private SmsService() { }
        /// <summary>
        /// The lock is taken only while no instance exists. The ?? inside it stops two racing
        /// threads from each creating one.
        /// </summary>
        public static SmsService Instance
        {
            get
            {
                if (_instance == null)
                    lock (_lock) { _instance = _instance ?? new SmsService(); }
                return _instance;
            }
        }

        public List<SmsContactDTO> FindContacts()
        {
            return SmsBiz.Instance.FindContacts();
        }

        /// <summary>
        /// Blocks the calling thread. It returns only when auto sending is disabled or startup
        /// fails.
        /// </summary>
        public static void StartRemindTask()
        {
            try
            {
                SmsBiz.Instance.DeleteSmsSendBox();
                // The setting is read once, in minutes; an empty or unparsable value gives 10,
                // which is a 600000 ms sleep.
                int mins = TryConvertUtil.ToInt(SmsBiz.Instance.SmsDic["sms_book_remind_min"], 10);
                while (true)
                {
                    try
                    {
                        // When reservation-arrival auto sending is off, the task waits one
                        // interval and then ends for good without checking again.
                        if (!SmsBiz.Instance.IsEnableAutoSend(SmsType.ReservationArrive))
                        {
                            Thread.Sleep(60000 * mins);
                            return;
                        }
                    }
                    catch (BusinessException ex)
                    {
                        // Business errors are logged as warnings and the loop goes on to its next
                        // sleep.
                        LogUtil.Warn("发送预抵短信警告：" + ex.ToString());
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("发送预抵短信失败：" + ex.ToString());
                    }
                    Thread.Sleep(60000 * mins);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("开启短信提醒服务失败：" + ex.ToString());
            }
        }

        /// <summary>
        /// Loops on the calling thread with no exit. Each pass fills _queueSms from the database,
        /// sends everything in it, then sleeps.
        /// </summary>
        public static void StartSendSmsTask()
        {
            while (true)
            {
                //查询短信发送队列的频率
                int frequency = 30;
                try
                {
                    SmsConfigKeyValueCollect smsSetting = new SmsConfigKeyValueCollect();
                    // A blank frequency setting is written back as "30" so later passes read a
                    // value.
                    if (string.IsNullOrWhiteSpace(smsSetting["sms_query_frequency"]))
                    {
                        smsSetting["sms_query_frequency"] = "30";
                    }
                    frequency = TryConvertUtil.ToInt(smsSetting["sms_query_frequency"], 30);
                    // A non-empty queue means an earlier pass is still draining it, so this pass
                    // only waits.
                    if (_queueSms.Count > 0) { Thread.Sleep(1000 * frequency); continue; }
                    // The queue object is also the lock. If it cannot be taken within 3 seconds,
                    // the pass is skipped after a sleep.
                    if (!Monitor.TryEnter(_queueSms, 3000)) { Thread.Sleep(1000 * frequency); continue; }
                    List<SmsQuequeInfo> list = SmsBiz.Instance.FindSmsQuequeList(100);
                    List<Tuple<SmsQuequeInfo, List<SmsQuequeInfo>>> tempList
                        = new List<Tuple<SmsQuequeInfo, List<SmsQuequeInfo>>>();
                    // Rows with the same text become one send. For example, three rows "Hi" to A,
                    // B and A give Recipient "A,B", while Item2 keeps all three rows for the
                    // status update.
                    list.GroupBy(k => k.SendContent)
                        .ToList().ForEach(g =>
                        {
                            tempList.Add(new Tuple<SmsQuequeInfo, List<SmsQuequeInfo>>(
                                new SmsQuequeInfo()
                                {
                                    SendContent = g.Key,
                                    Recipient = string.Join(",", g.Select(p => p.Recipient).Distinct())
                                },
                                g.ToList()
                            ));
                        });
                    tempList.ForEach(t => _queueSms.Enqueue(t));
                    if (_queueSms.Count > 0)
                    {
                        // A sms_supplier of 1, or a missing or unparsable value, picks the
                        // Monternet service; any other number picks Iems.
                        BaseSmsPlatFormService service
                            = TryConvertUtil.ToInt(smsSetting["sms_supplier"], 1) == 1 ?
                            new MonternetWsSmsPlatformService(smsSetting) as BaseSmsPlatFormService
                            : new IemsWsSmsPlatformService(smsSetting) as BaseSmsPlatFormService;
                        SmsCallBackDTO res = null;
                        while (_queueSms.Count > 0)
                        {
                            res = null;
                            try
                            {
                                // Peek leaves the entry at the head, so the finally block below
                                // can still reach its original rows.
                                res = service.SendSms(_queueSms.Peek().Item1);
                            }
                            catch (Exception ex)
                            {
                                LogUtil.Error("短信发送失败：" + ex.ToString());
                            }
                            finally
                            {
                                try
                                {
                                    // Status is written only when the supplier returned a result.
                                    // A send that throws leaves its rows untouched.
                                    if (res != null)
                                    {
                                        SmsBiz.Instance.UpdateSmsSendStatus(_queueSms.Peek().Item2, res);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    LogUtil.Error("短信发送状态更新失败：" + ex.ToString());
                                }
                                // Dequeuing in finally drops each entry whether or not it was
                                // sent, so a failing message is not retried here and the loop
                                // ends.
                                _queueSms.Dequeue();
                            }
                        }
                    }
                    Monitor.Exit(_queueSms);
                }
                catch (Exception ex)
                {
                    // Releases the lock if an exception escaped while it was held; otherwise later
                    // passes could never acquire it.
                    if (Monitor.IsEntered(_queueSms)) Monitor.Exit(_queueSms);
                    LogUtil.Error("开启短信发送服务失败：" + ex.ToString());
                }
                // Completed and failed passes both wait here. The skip paths above sleep on their
                // own and bypass this line.
                Thread.Sleep(1000 * frequency);
            }
        }

        /// <summary>
        /// This and the other Send methods pass their arguments straight to SmsBiz.
        /// </summary>
        public void SendNormalSms(string phoneNums, List<NormalSmsDTO> list, string message)
        {
            SmsBiz.Instance.SendNormalSms(phoneNums, list, message);
        }

        public void SendMemberRechargeSms(string phoneNums, MemberRechargeSmsDTO o)
        {
            SmsBiz.Instance.SendMemberRechargeSms(phoneNums, o);
        }

        public void SendMemberConsumptionSms(string phoneNums, MemberConsumptionSmsDTO o)
        {
            SmsBiz.Instance.SendMemberConsumptionSms(phoneNums, o);
        }

        public void SendMemberScoreSms(string phoneNums, MemberScoreSmsDTO o)
        {
            SmsBiz.Instance.SendMemberScoreSms(phoneNums, o);
        }

        public void SendReservationSms(string phoneNums, ReservationSmsDTO o)
        {
            SmsBiz.Instance.SendReservationSms(phoneNums, o);
        }

        public void SendReservationArriveSms(string phoneNums, ReservationArriveSmsDTO o)
        {
            SmsBiz.Instance.SendReservationArriveSms(phoneNums, o);
        }

        public void SendCreditConsumptionSms(string phoneNums, CreditConsumptionSmsDTO o)
        {
            SmsBiz.Instance.SendCreditConsumptionSms(phoneNums, o);
        }

        public void SendCreditRepaymentSms(string phoneNums, CreditRepaymentSmsDTO o)
        {
            SmsBiz.Instance.SendCreditRepaymentSms(phoneNums, o);
        }

        public void SendDayBusinessSms(string phoneNums, DayBusinessSmsDTO o)
        {
            SmsBiz.Instance.SendDayBusinessSms(phoneNums, o);
        }

        public void SendCallSms(string phoneNums, DTO.SMS.CallSmsDTO o)
        {
            SmsBiz.Instance.SendCallSms(phoneNums, o);
        }

        public List<DALLALIN.RMS.DTO.SMS.SmsVariablesViewModel> FindVariablesView(SmsType smsType)
        {
            return SmsBiz.Instance.FindVariablesView(smsType);
        }

        public List<SmsVariablesInfo> FindVariables(SmsType smsType)
        {
            return SmsBiz.Instance.FindVariables(smsType);
        }

        /// <summary>
        /// Gives the serial that follows the largest stored type serial, using GetCurrentSerial.
        /// </summary>
        public string GetUsefulSmsTypeCurrentSerial()
        {
            return GetCurrentSerial(SmsBiz.Instance.GetUsefulSmsTypeMaxSerial());
        }

        public string GetUsefulSmsCurrentSerial(int typeId)
        {
            return GetCurrentSerial(SmsBiz.Instance.GetUsefulSmsMaxSerial(typeId));
        }

        /// <summary>
        /// Gives the next two-digit serial: "07" becomes "08", "09" becomes "10", and "99" becomes
        /// "100". A value that is empty, unparsable or not positive gives "01".
        /// </summary>
        private string GetCurrentSerial(string maxSerial)
        {
            int nSerial = TryConvertUtil.ToInt(maxSerial, 0);
            if (nSerial <= 0) return "01";
            int nS = nSerial + 1;
            if (nS < 10) return "0" + nS.ToString();
            return nS.ToString();
        }

        public List<SmsRelationTypeInfo> FindAutoSendTypes()
        {
            List<SmsRelationTypeInfo> list = new List<SmsRelationTypeInfo>();
            List<SmsRelationTypeInfo> listBase = SmsBiz.Instance.FindTypes(SmsTypeCategory.BusinessAfter);
            // Keeps only business-after types whose SmsType is above 1, ordered by SortIndex.
            list.AddRange(listBase.FindAll(t => t.SmsType > 1).OrderBy(t => t.SortIndex).ToList());
            return list;
        }

        public List<SmsRelationTypeInfo> FindUsefulTypes()
        {
            List<SmsRelationTypeInfo> list = new List<SmsRelationTypeInfo>();
            list.AddRange(SmsBiz.Instance.FindTypes(SmsTypeCategory.BusinessAfter).FindAll(t => t.SmsType == (int)SmsType.Normal));
            return list;
        }

        public void AddUsefulType(SmsRelationTypeInfo info)
        {
            if (info == null) throw new ArgumentNullException("info");
            // New types are always saved as active, enabled, Normal and business-after, whatever
            // the caller set.
            info.StatusCode = info.IsEnable = 1;
            info.SmsType = (int)SmsType.Normal;
            info.TypeCategory = (int)SmsTypeCategory.BusinessAfter;
            SmsBiz.Instance.AddUsefulType(info);
        }

        public void ModifyUsefulType(SmsRelationTypeInfo info)
        {
            if (info == null) throw new ArgumentNullException("info");
            SmsBiz.Instance.ModifyUsefulType(info);
        }

        /// <summary>
        /// Soft delete that sets StatusCode to 0. An unknown id does nothing.
        /// </summary>
        public void DeleteUsefulType(int typeId)
        {
            SmsRelationTypeInfo info = SmsBiz.Instance.GetUsefulType(typeId);
            if (info == null) return;
            info.StatusCode = 0;
            SmsBiz.Instance.ModifyUsefulType(info);
        }

        public List<SmsUsefulDTO> FindUsefulSms()
        {
            List<SmsUsefulDTO> list = new List<SmsUsefulDTO>();
            list.AddRange(SmsBiz.Instance.FindUsefulSms());
            return list;
        }

        /// <summary>
        /// Rows without a serial get consecutive serials per TypeId before all rows, including
        /// those that already had one, are saved together.
        /// </summary>
        public void AddUsefulSms(List<SmsTemplateCaseInfo> list)
        {
            if (list == null || list.Count == 0) throw new ArgumentNullException("info");
            list.ForEach(info => info.StatusCode = 1);
            //使用批量上传EXCEL导入的常用短信和添加
            if (list.Exists(o => string.IsNullOrWhiteSpace(o.TemplateCaseSerial)))
            {
                // Serials are numbered separately within each TypeId group.
                list.GroupBy(g => g.TypeId).ToList().ForEach(g => {
                    List<SmsTemplateCaseInfo> ls = g.ToList();
                    string maxSerial = g.Max(o => o.TemplateCaseSerial);
                    // When no row in the group has a serial, numbering continues from the
                    // database. For example, a stored max of "05" gives the blank rows "06" and
                    // "07".
                    if (string.IsNullOrWhiteSpace(maxSerial))
                    {
                        maxSerial = GetUsefulSmsCurrentSerial(ls[0].TypeId);
                    }
                    // Only the local copy ls loses the rows that already have serials; list still
                    // holds them for saving.
                    ls.RemoveAll(t => !string.IsNullOrWhiteSpace(t.TemplateCaseSerial));
                    ls.ForEach(t => {
                        t.TemplateCaseSerial = maxSerial;
                        maxSerial=GetCurrentSerial(maxSerial);
                    });
                });               
            }
            SmsBiz.Instance.AddUsefulSms(list);
        }

        public void ModifyUsefulSms(SmsTemplateCaseInfo info)
        {
            if (info == null) throw new ArgumentNullException("info");
            SmsBiz.Instance.ModifyUsefulSms(info);
        }

        public void DeleteUsefulSms(int templateCaseId)
        {
            SmsTemplateCaseInfo info = SmsBiz.Instance.GetUsefulSms(templateCaseId);
            if (info == null) return;
            info.StatusCode = 0;
            SmsBiz.Instance.ModifyUsefulSms(info);
        }

        public DataTable FindNoSendSmsData()
        {
            return SmsBiz.Instance.FindNoSendSmsData();
        }

        public List<string> GetMoblieNo(int sendBoxId)
        {
            return SmsBiz.Instance.GetMoblieNo(sendBoxId);
        }

        /// <summary>
        /// RecordCount is the row count of the whole table returned; no paging is applied here.
        /// </summary>
        public PagingResult<DataTable> FindSentSmsData(string phone, string content, DateTime start, DateTime end)
        {
            DataTable dt = SmsBiz.Instance.FindSentSmsData(phone, content, start, end);
            return new PagingResult<DataTable>(){ RecordCount = dt.Rows.Count, Data = dt};
        }

        public void ReSendSms(int sendBoxId)
        {
            SmsBiz.Instance.ReSendSms(sendBoxId);
        }

        public List<AutoSentTemplate> FindSmsAutoSentList()
        {
            return SmsBiz.Instance.FindSmsAutoSentList();
        }

        public void SaveSmsAutoSentList(List<AutoSentTemplate> list)
        {
            SmsBiz.Instance.SaveSmsAutoSentList(list);
        }

        /// <summary>
        /// Runs sendMethed on a background thread and installs the caller's ServiceContext.Current,
        /// captured at Start, as that thread's context first. Exceptions are logged and not passed
        /// back to the caller.
        /// </summary>
        public void AsyncSendSms(Action sendMethed)
        {
            new Thread(new ParameterizedThreadStart((obj) =>
            {
                try
                {
                    ServiceContext context = obj as ServiceContext;
                    // A caller with no current context gets an exception here, which is caught and
                    // logged below.
                    if (!(obj is ServiceContext)) throw new MessageException("异步线程内上下文内容不能为空！");
                    ServiceContext.Current = context;
                    sendMethed();
                }
                catch (Exception ex)
                {
                    LogUtil.Error("发送短信异常：", ex);
                }
            }))
            { IsBackground = true }.Start(ServiceContext.Current);
        }
    }
}
