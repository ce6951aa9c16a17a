/*
 * Receives MQTT messages as JSON action/message pairs and turns each into local work: most actions
 * go into one of two deduplicating queues (high and low priority) that self-rescheduling timers
 * drain one item per tick, print-config messages go into a string cache drained by a third timer,
 * and cloud POS and e-menu requests run at once on pool tasks and publish their replies back over
 * MQTT. StartBusiness seeds both queues and starts the three timers, so queued messages are only
 * processed after it has been called. DisposeBusiness runs each queued item, but skips download
 * actions while UseMqtt is false; SQL, log collection and upgrade messages run regardless.
 * SetShopOnline runs a separate status timer whose period depends on whether the last call
 * succeeded.
 */
using DALLALIN.DataSyncServiceClient.Services;
using DALLALIN.RMS.API.Upgrade;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.CloudPOS;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Services;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Linq;
using Newtonsoft.Json;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;
using DALLALIN.RMS.Infrastructure.Util;
using System.Threading.Tasks;
using System.Security.Authentication;
using DALLALIN.RMS.DTO.DataModel.ViewModels;
using DALLALIN.RMS.DTO.Common;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;

namespace DALLALIN.RMS.API
{
    public class MqttBusinessHandler
    {
        /// <summary>
        /// Entry point for an incoming MQTT message: deserializes it into MsgData and routes it by
        /// its action type. Any exception, such as a JSON parse failure, is logged and the message
        /// is dropped; nothing is rethrown to the sender.
        /// </summary>
        public static void MsgReceive(object sender, MessageEventArgs e)
        {
            try
            {
                var data = JsonConvert.DeserializeObject<MsgData>(e.Message);
                var actionType = data.At;
                switch (actionType)
                {
                    case MqttMsgActionType.DownloadBaseData:
                    case MqttMsgActionType.DownloadBookOrder:
                    case MqttMsgActionType.DownloadRMSTakeout:
                    case MqttMsgActionType.ExecuteSql:
                    case MqttMsgActionType.CollectLog:
                    case MqttMsgActionType.ForceUpgrade:
                        lock (_lockLowerMsgLocker)
                        {
                            // Dedup rule for the low queue. ExecuteSql and CollectLog entries
                            // count as duplicates only when their Msg text matches, so two
                            // different SQL statements are both queued. Every other low-queue
                            // action is a duplicate as soon as any entry of its type is waiting,
                            // whatever its Msg: a second DownloadBaseData is dropped while the
                            // first is still queued.
                            if (!mqttLowerMsgActionTypes.Exists(t => t.At == actionType && (t.Msg == data.Msg || (actionType != MqttMsgActionType.ExecuteSql && actionType != MqttMsgActionType.CollectLog))))
                            {
                                mqttLowerMsgActionTypes.Add(data);
                            }
                        }
                        break;
                    // No dedup happens here; the print timer collapses equal strings when it
                    // drains the cache.
                    case MqttMsgActionType.PrintDataDownload:
                        lock (printConfingDataCacheLocker)
                        {
                            printConfingDataCache.Add(data.Msg);
                        }
                        break;
                    // Cloud requests skip the queues and may run concurrently with each other and
                    // with the timers; each handler catches and logs its own errors.
                    case MqttMsgActionType.CloudPOS:
                        Task.Run(() =>
                        {
                            DoCloudPOS(data.Msg);
                        });
                        break;
                    case MqttMsgActionType.CloudEMenu:
                        Task.Run(() =>
                        {
                            DoCloudEMenu(data.Msg);
                        });
                        break;
                    // Any action type not listed above goes to the high queue, deduplicated by
                    // type only, so the Msg of a later duplicate is discarded.
                    default:
                        lock (_lockHightMsgLocker)
                        {
                            if (!mqttHightMsgActionTypes.Exists(t => t.At == actionType))
                            {
                                mqttHightMsgActionTypes.Add(data);
                            }
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                LogUtil.Error("MqttBusinessHandler->MsgReceive 收到消息错误", ex);
            }
        }
        /// <summary>
        /// Each lock guards the list it is named after; the lists are used as FIFO queues, taking
        /// items from index 0.
        /// </summary>
        private static readonly object _lockHightMsgLocker = new object();
        private static readonly object _lockLowerMsgLocker = new object();
        private static List<MsgData> mqttHightMsgActionTypes = new List<MsgData>();
        private static List<MsgData> mqttLowerMsgActionTypes = new List<MsgData>();
        /// <summary>
        /// Read when an item is dispatched, not when it is queued, so download items queued while
        /// this is false are dequeued and dropped.
        /// </summary>
        public static bool UseMqtt = false;
        /// <summary>
        /// Numeric values arrive in the message's At field. 50–52 are exempt from the UseMqtt gate,
        /// 60 feeds the print cache, 200/201 are handled directly, and the rest are queued
        /// downloads.
        /// </summary>
        private enum MqttMsgActionType
        {
            DownloadBaseData = 1,
            DownloadBookOrder = 2,
            DownloadRMSTakeout = 3,
            DownloadMtTakeout = 4,
            /// <summary>
            /// 下载订单支付信息
            /// </summary>
            DownloadOrderPayment = 5,
            /// <summary>
            /// 扫码点餐订单下载
            /// </summary>
            DownloadSelfOrder = 6,
            /// <summary>
            /// 下载需要导单的订单数量
            /// </summary>
            DownloadNeedImportOrderCount = 7,
            /// <summary>
            /// 下载饿了么订单
            /// </summary>
            DownloadElmTakeout = 8,
            /// <summary>
            /// 下载抖音外卖
            /// </summary>
            DownloadDyTakeout = 9,
            /// <summary>
            /// 下载京东外卖
            /// </summary>
            DownloadJDTakeout = 10,
            /// <summary>
            /// 微信预点单
            /// </summary>
            DownloadNeedImportWxPreOrderCount = 11,
            ExecuteSql = 50,
            CollectLog = 51,
            ForceUpgrade = 52,
            PrintDataDownload = 60,
            CloudPOS = 200,
            CloudEMenu = 201
        }

        /// <summary>
        /// Msg defaults to an empty string, so startup-seeded entries and messages without a Msg
        /// still take part in the Msg equality check.
        /// </summary>
        private class MsgData
        {
            public MqttMsgActionType At { get; set; }
            public string Msg { get; set; } = string.Empty;
        }

        /// <summary>
        /// Raw Msg strings from PrintDataDownload messages; may hold repeats until the print timer
        /// removes them.
        /// </summary>
        private static List<string> printConfingDataCache = new List<string>();
        private static readonly object printConfingDataCacheLocker = new object();

        /// <summary>
        /// Used only to serialize cloud POS results.
        /// </summary>
        private static readonly LongJsonConverter longConverter = new LongJsonConverter();

        /// <summary>
        /// Each timer stops itself at the start of its callback and restarts in finally, so its
        /// callbacks never overlap.
        /// </summary>
        private static System.Threading.Timer _hightTaskTimer = null;
        private static System.Threading.Timer _lowerTaskTimer = null;
        private static System.Threading.Timer _printDataTimer = null;
        private static readonly object printDataLocker = new object();

        /// <summary>
        /// Seeds the queues so every listed download runs once at startup even before any MQTT
        /// message arrives, then starts the high (100 ms), low (400 ms) and print (1500 ms) timers.
        /// </summary>
        internal static void StartBusiness()
        {
            lock (_lockHightMsgLocker)
            {
                mqttHightMsgActionTypes.Add(new MsgData { At = MqttMsgActionType.DownloadMtTakeout });
                mqttHightMsgActionTypes.Add(new MsgData { At = MqttMsgActionType.DownloadElmTakeout });
                mqttHightMsgActionTypes.Add(new MsgData { At = MqttMsgActionType.DownloadDyTakeout });
                mqttHightMsgActionTypes.Add(new MsgData { At = MqttMsgActionType.DownloadJDTakeout });
                mqttHightMsgActionTypes.Add(new MsgData { At = MqttMsgActionType.DownloadNeedImportOrderCount });
                mqttHightMsgActionTypes.Add(new MsgData { At = MqttMsgActionType.DownloadOrderPayment });
                mqttHightMsgActionTypes.Add(new MsgData { At = MqttMsgActionType.DownloadSelfOrder });
            }

            lock (_lockLowerMsgLocker)
            {
                mqttLowerMsgActionTypes.Add(new MsgData { At = MqttMsgActionType.DownloadBaseData });
                mqttLowerMsgActionTypes.Add(new MsgData { At = MqttMsgActionType.DownloadBookOrder });
                mqttLowerMsgActionTypes.Add(new MsgData { At = MqttMsgActionType.DownloadRMSTakeout });
            }

            // Created with an infinite due time and started only afterwards, so the callback
            // cannot run before the static field it uses is assigned.
            _hightTaskTimer = new System.Threading.Timer(_ =>
            {
                _hightTaskTimer.Change(Timeout.Infinite, Timeout.Infinite);
                try
                {
                    // An unlocked pre-check that avoids setting up the context when the queue is
                    // empty; the count is checked again under the lock before the item is taken.
                    if (mqttHightMsgActionTypes.Count > 0)
                    {
                        // Sets up the service context on the current pool thread before any
                        // business call, because the handlers reached from DisposeBusiness run on
                        // that thread.
                        SetThreadServiceContextUser();
                        MsgData data = null;
                        lock (_lockHightMsgLocker)
                        {
                            if (mqttHightMsgActionTypes.Count > 0)
                            {
                                data = mqttHightMsgActionTypes[0];
                                mqttHightMsgActionTypes.RemoveAt(0);
                            }
                        }

                        // Runs outside the lock so MsgReceive can keep enqueueing during a long
                        // download. A null here, when the queue was emptied between the checks, is
                        // ignored by DisposeBusiness.
                        DisposeBusiness(data);
                    }
                }
                catch
                { }
                finally { _hightTaskTimer.Change(100, 100); }
            }, null, Timeout.Infinite, 100);
            _hightTaskTimer.Change(0, 100);


            // Same pattern as the high timer but with 400 ms gaps. Only one item is handled per
            // tick, so the three seeded items start at about 0, 0.4 and 0.8 s plus their own run
            // times.
            _lowerTaskTimer = new System.Threading.Timer(_ =>
            {
                _lowerTaskTimer.Change(Timeout.Infinite, Timeout.Infinite);
                try
                {
                    if (mqttLowerMsgActionTypes.Count > 0)
                    {
                        SetThreadServiceContextUser();
                        MsgData data = null;
                        lock (_lockLowerMsgLocker)
                        {
                            if (mqttLowerMsgActionTypes.Count > 0)
                            {
                                data = mqttLowerMsgActionTypes[0];
                                mqttLowerMsgActionTypes.RemoveAt(0);
                            }
                        }

                        DisposeBusiness(data);
                    }
                }
                catch
                { }
                finally { _lowerTaskTimer.Change(400, 400); }
            }, null, Timeout.Infinite, 400);
            _lowerTaskTimer.Change(0, 400);


            // Takes the first distinct cached string, removes every copy of it and downloads it
            // once. Example: a cache of [A, B, A] downloads A and leaves [B] for the next tick 1.5
            // s later. The whole step runs inside the cache lock, so MsgReceive's adds wait until
            // the download ends.
            _printDataTimer = new System.Threading.Timer(_ =>
            {
                try
                {
                    _printDataTimer.Change(Timeout.Infinite, Timeout.Infinite);

                    lock (printConfingDataCacheLocker)
                    {
                        List<string> distinctPrintConfingDataCache = printConfingDataCache.Distinct().ToList();
                        string msg = distinctPrintConfingDataCache.FirstOrDefault();
                        if (!string.IsNullOrEmpty(msg))
                        {
                            printConfingDataCache.RemoveAll(t => t.Equals(msg));

                            StartPrintDataDownload(msg);
                        }
                    }

                }
                catch (Exception ex)
                {
                    LogUtil.Error("下载打印数据错误", ex);
                }
                finally
                {
                    _printDataTimer.Change(1500, 1500);
                }
            }, null, Timeout.Infinite, 1500);
            _printDataTimer.Change(0, 1500);

        }

        /// <summary>
        /// Serialized by printDataLocker. A null sync result saves nothing; errors are logged and
        /// not rethrown, so the print timer keeps running.
        /// </summary>
        private static void StartPrintDataDownload(string msg)
        {
            lock (printDataLocker)
            {
                try
                {
                    OfflinePrintConfigUploadResultVModel SyncingPrintConfigUploadResult = UISDKApi.Instance.SyncPrintConfigByType(msg);
                    if (SyncingPrintConfigUploadResult != null)
                        PrintService.Instance.SaveSyncPrintConfig(SyncingPrintConfigUploadResult);
                }
                catch(Exception ex)
                {
                    LogUtil.Error("同步数据异常！", ex);
                }
            }          
        }

        /// <summary>
        /// Builds the ambient ServiceContext user, login and terminal. The login is filled from the
        /// staff record with serial "0000"; if none is found, a LoginInfo with unset fields is
        /// still assigned.
        /// </summary>
        public static void SetThreadServiceContextUser()
        {
            ServiceContext.Current.ContextUser = new DefaultServiceContextUser();
            var staff = StaffBiz.Instance.GetStaffByStaffSerial("0000");
            var login = new LoginInfo();
            if (staff != null)
            {
                login.StaffId = staff.StaffId;
                login.LoginName = staff.StaffSerial;
                login.UserName = staff.StaffName;
            }
            ServiceContext.Current.User = login;

            ServiceContext.Current.RequestTerminal = InitTerminal();
        }

        /// <summary>
        /// Describes this machine as a POS terminal. A failed host-name lookup just leaves Name
        /// unset. IP and Code come from AppRuntimes, and TerminalId is whatever
        /// CreatePosComputerInfo returns, so this runs on every timer tick that handles an item.
        /// </summary>
        private static IRequestTerminal InitTerminal()
        {
            var requestTerminal = new DefaultRequestTerminal();
            requestTerminal.TerminalType = TerminalsType.POS;
            try
            {
                requestTerminal.Name = Dns.GetHostName();
            }
            catch
            { }
            requestTerminal.IP = RMS.Infrastructure.Runtimes.AppRuntimes.CurrentIP;
            requestTerminal.Code = RMS.Infrastructure.Runtimes.AppRuntimes.CurrentMacAddress;
            requestTerminal.TerminalId = PosComputerBiz.Instance.CreatePosComputerInfo(requestTerminal);
            return requestTerminal;
        }


        #region logic
        /// <summary>
        /// Runs one dequeued item. DownloadOrderPayment and DownloadSelfOrder share one handler, as
        /// do DownloadBookOrder and DownloadRMSTakeout. Unknown types are only logged.
        /// </summary>
        private static void DisposeBusiness(MsgData data)
        {
            if (data == null) return;

            // ExecuteSql, CollectLog and ForceUpgrade bypass the UseMqtt gate; every other type
            // returns here without work while UseMqtt is false.
            if (data.At != MqttMsgActionType.CollectLog && data.At != MqttMsgActionType.ExecuteSql && data.At != MqttMsgActionType.ForceUpgrade)
            {
                if (UseMqtt == false)
                {
                    //不开启MQTT，则不执行对应的任务
                    return;
                }
            }

            switch (data.At)
            {
                case MqttMsgActionType.DownloadBaseData:
                    StartDownLoadBaseData();
                    break;
                case MqttMsgActionType.DownloadMtTakeout:
                    StartDownloadMtTakeout();
                    break;
                case MqttMsgActionType.DownloadElmTakeout:
                    StartDownloadElmTakeout();
                    break;
                case MqttMsgActionType.DownloadDyTakeout:
                    StartDownloadDyTakeout();
                    break;
                case MqttMsgActionType.DownloadJDTakeout:
                    StartDownloadJDTakeout();
                    break;
                case MqttMsgActionType.DownloadNeedImportOrderCount:
                    StartDownLoadNeedImportOrderCount();
                    break;
                case MqttMsgActionType.DownloadNeedImportWxPreOrderCount:
                    StartDownloadNeedImportWxPreOrderCount();
                    break;
                case MqttMsgActionType.DownloadOrderPayment:
                    StartDownloadOnlineOrderDish();
                    break;
                case MqttMsgActionType.DownloadSelfOrder:
                    StartDownloadOnlineOrderDish();
                    break;
                case MqttMsgActionType.DownloadBookOrder:
                case MqttMsgActionType.DownloadRMSTakeout:
                    DownloadRMSTakeoutAndBookOrder();
                    break;
                case MqttMsgActionType.ExecuteSql:
                    ExecuteSql(data.Msg);
                    break;
                case MqttMsgActionType.CollectLog:
                    CollectLogHandle(data.Msg);
                    break;
                case MqttMsgActionType.ForceUpgrade:
                    ForceUpgrade(data.Msg);
                    break;
                default:
                    LogUtil.Info("未实现的消息");
                    break;
            }
        }

        /// <summary>
        /// Handles an e-menu request and publishes a reply to the request's Host. Requests whose Ts
        /// is more than 60 s before RMSDateTime.Now are dropped unanswered: Ts 12:00:00 with now
        /// 12:01:01 is dropped. Failures in construction or publishing reach the outer catch and
        /// publish nothing.
        /// </summary>
        private static void DoCloudEMenu(string param)
        {
            try
            {
                var service = new CloudEMenuService(param);
                if (service.Request.Ts.AddSeconds(60) < RMSDateTime.Now)
                {
                    LogUtil.Warn("电子菜谱请求已经过期:" + param);
                    return;
                }

                object result = null;
                int status = 1;
                bool zstd = true;
                try
                {
                    result = service.DoWork(out zstd);
                }
                catch (Exception ex)
                {
                    if (ex is Evt.Framework.Common.MessageException)
                    {
                        status = 0;
                        result = ex.Message;
                    }
                    else if (ex is BusinessException)
                    {
                        BusinessException bex = ex as BusinessException;
                        result = ErrorHandler.GetErrorMessage(bex.Message);
                        if (bex.IsMessageException)
                        {
                            status = 0;
                        }
                        else if (bex.IsForeProcessException)
                        {
                            status = 4;
                        }
                        else
                        {
                            status = 0;
                        }
                    }
                    else if (ex is AuthenticationException)
                    {
                        //未登录
                        status = 3;
                        result = ex.Message;
                    }
                    else if (ex is AuthorizationException)
                    {
                        AuthorizationException authEx = ex as AuthorizationException;
                        status = 2;
                        result = authEx.Detail;
                    }
                    else if (ex is TimeoutException)
                    {
                        status = 0;
                        result = "服务器连接超时！";
                    }
                    else
                    {
                        LogUtil.Error("服务器错误", ex);
                        status = 0;
                        result = "非常抱歉！系统发生了错误，请重试。";
                    }
                }

                CloudEMenuService.ResponseDataVModel responseData = null;
                if (result != null)
                {
                    // The result is sent as JSON with nulls omitted, and is zstd-compressed and
                    // base64-encoded only when DoWork allowed it and the JSON exceeds 200
                    // characters. A 150-character reply goes plain; a 5000-character one is
                    // compressed. The compressed flag tells the receiver which form it got.
                    var jsonSetting = new JsonSerializerSettings();
                    jsonSetting.NullValueHandling = NullValueHandling.Ignore;//忽略空值
                    var resultSerialize = JsonConvert.SerializeObject(result, jsonSetting);
                    bool compressed = false;
                    if (zstd && resultSerialize.Length > 200)
                    {
                        resultSerialize = Convert.ToBase64String(CompressUtil.CompressByZstd(resultSerialize));
                        compressed = true;
                    }
                    responseData = new CloudEMenuService.ResponseDataVModel { data = resultSerialize, status = status, compressed = compressed, requestId = service.Request.RequestId };
                }
                else
                {
                    // A null result still sends a reply with null data and the computed status.
                    responseData = new CloudEMenuService.ResponseDataVModel { data = null, status = status, compressed = false, requestId = service.Request.RequestId };
                }
                MqttClientUtils.Instance.PublishCloudEMenuData(JsonConvert.SerializeObject(responseData), service.Request.Host);
            }
            catch (Exception ex)
            {
                LogUtil.Error("电子菜谱请求处理error", ex);
            }
        }

        /// <summary>
        /// Handles a cloud POS request. A null parameter model returns without a reply. Requests
        /// whose TimeStamp is more than 60 s old are dropped, and CloudPOSService supplies the
        /// result and status through its out parameters.
        /// </summary>
        private static void DoCloudPOS(string param)
        {
            try
            {
                var paramModel = JsonConvert.DeserializeObject<CloudPOSParam>(param);
                if (paramModel != null)
                {
                    //判断是否超时
                    if (paramModel.TimeStamp.AddSeconds(60) < RMSDateTime.Now)
                    {
                        LogUtil.Warn("云POS请求已经过期:" + param);
                        return;
                    }
                    object result = new Object();
                    int status = 0;
                    CloudPOSService service = new CloudPOSService();
                    service.DoWork(paramModel, out result, out status);
                    var success = 1;
                    var resultSerialize = string.Empty;
                    if (success != 0)
                    {
                        // The result is serialized with longConverter and then zip-compressed into
                        // a string.
                        resultSerialize = CompressUtil.ZipCompressString(JsonConvert.SerializeObject(result, longConverter));
                    }
                    var requestGuid = paramModel.RequestGuid;
                    // requestId is the second '/'-separated segment: "abc/123" gives "123" and
                    // "a/b/c" gives "b". The publish call below still gets the full RequestGuid.
                    if (requestGuid.Contains("/"))
                    {
                        requestGuid = paramModel.RequestGuid.Split('/')[1];
                    }
                    var jsonSetting = new JsonSerializerSettings();
                    jsonSetting.NullValueHandling = NullValueHandling.Ignore; //忽略空值
                    var responseData = JsonConvert.SerializeObject(new { data = resultSerialize, status, requestId = requestGuid }, jsonSetting);
                    try
                    {
                        MqttClientUtils.Instance.PublishCloudPOSData(responseData, paramModel.RequestGuid);
                        // Logging runs on a separate task so it does not delay the reply. With
                        // detailed logging on, RequestType 2 and 8 are not logged at all;
                        // otherwise only the GUID is logged.
                        Task.Run(() =>
                        {
                            //详细日志
                            if (ConfigUtil.EnableCloudPOSPrintContentLogs)
                            {
                                if (paramModel.RequestType != 2 && paramModel.RequestType != 8)
                                    LogUtil.Info("云POS响应【GUID:" + paramModel.RequestGuid + "】【" + JsonConvert.SerializeObject(result) + "】");
                            }
                            else
                            {
                                LogUtil.Info("云POS响应【GUID:" + paramModel.RequestGuid + "】");
                            }
                        });
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("云POS处理数据成功，但响应结果失败！", ex);
                    }
                }

            }
            catch (Exception ex)
            {
                LogUtil.Error("云POS请求处理error", ex);
            }
        }

        /// <summary>
        /// Payload of CollectLog: ClientType 0 collects from both POS terminals and this server, 1
        /// from POS terminals only, and 2 from the server only; any other value does nothing.
        /// LogDate selects the day.
        /// </summary>
        public class CollectLogDefinition
        {
            public int ClientType { get; set; }
            public DateTime LogDate { get; set; }
        }

        private static void CollectLogHandle(string msg)
        {
            try
            {
                CollectLogDefinition log = JsonConvert.DeserializeObject<CollectLogDefinition>(msg);
                if (log.ClientType == 0 || log.ClientType == 1)
                {
                    try
                    {
                        //收集pos日志
                        var terminals = PosComputerBiz.Instance.FindTerminals(true)
                            .Where(t => !string.IsNullOrWhiteSpace(t.UniqueCode) && t.TerminalType == (int)TerminalsType.POS);
                        // The POS branch has its own catch, so a failure here does not stop the
                        // server branch below.
                        DALLALIN.RMS.Business.UploadLogBiz.Instance.CreateMission(terminals.Select(t => t.TerminalId).ToList(), log.LogDate);
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("创建日志收集错误", ex);
                    }
                }
                if (log.ClientType == 0 || log.ClientType == 2)
                {
                    // The server's own upload (terminal 0) takes its day from a mission, as the POS terminals' do.
                    DALLALIN.RMS.Business.UploadLogBiz.Instance.CreateMission(new List<int> { 0 }, log.LogDate);
                    // Uploads this server's logs as the API client for terminal 0. Failures here
                    // go to the outer catch.
                    var RMSUploadLogService = new UploadLogService(ClientType.API, log.LogDate, 0);
                    RMSUploadLogService.Start();
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("收集日志错误", ex);
            }
        }


        /// <summary>
        /// Runs on the low-queue timer thread, so no other low-queue item starts until the upgrade
        /// returns; errors are logged and not rethrown.
        /// </summary>
        private static void ForceUpgrade(string msg)
        {
            try
            {
                LogUtil.Info("收到mqtt消息，开始升级");
                ForceUpgradeService service = new ForceUpgradeService("2.0");
                service.ForceUpgrade();
                LogUtil.Info("线下服务升级完成");
            }
            catch (Exception ex)
            {
                LogUtil.Error("线下服务升级错误", ex);
            }
        }

        /// <summary>
        /// Blank messages return at once; the text is run as a non-query through DbUtil and any
        /// error is logged.
        /// </summary>
        private static void ExecuteSql(string msg)
        {
            if (string.IsNullOrWhiteSpace(msg)) return;
            if (msg.ToLower().StartsWith("select"))
            {
                LogUtil.Warn("执行select语句无意义，已忽略");
            }
            try
            {
                DbUtil.DataManager.IData.ExecuteNonQuery(msg);
            }
            catch (Exception ex)
            {
                LogUtil.Error("执行SQL错误", ex);
            }
        }

        /// <summary>
        /// Downloads online orders from the base-data API root and then auto-accepts takeouts; an
        /// exception from the download skips the accept step.
        /// </summary>
        private static void DownloadRMSTakeoutAndBookOrder()
        {
            try
            {
                var apiRoot = ROMBaseDataProxy.Instance.ApiUrl;
                DataSyncService service = new DataSyncService();
                service.DownloadOnlineOrder(apiRoot);
                TakeOutOrder.AutoAccept();
            }
            catch (Exception ex)
            {
                LogUtil.Error("MqttBusinessHandler->DownloadRMSTakeoutAndBookOrder", ex);
            }
        }

        /// <summary>
        /// Retries until the result list is null or empty, or every result has a blank
        /// ErrorMessage. There are at most 11 attempts (i = 1..11), sleeping i seconds after each
        /// failure, for up to 66 s in total. It runs on the high-queue thread, which waits through
        /// these sleeps.
        /// </summary>
        private static void StartDownloadOnlineOrderDish()
        {
            int i = 0;
            do
            {
                i++;
                try
                {
                    var results = BusinessService.Instance.StartWXBusinesss(useMqtt: true);
                    if (results == null || results.Count == 0)
                    {
                        break;
                    }
                    bool success = results.All(t => string.IsNullOrWhiteSpace(t.ErrorMessage));
                    if (success)
                    {
                        break;
                    }
                    Thread.Sleep(i * 1000);
                    continue;
                }
                catch (Exception ex)
                {
                    LogUtil.Error("StartDownloadOnlineOrderDish 处理数据错误", ex);
                    Thread.Sleep(i * 1000);
                }
            } while (i <= 10);
        }

        private static void StartDownLoadNeedImportOrderCount()
        {
            try
            {
                // The count is stored as a string under the WXOrderCount state key.
                SystemBusinessStateBiz.Instance.UpdateValue(SystemBusinessStateBiz.BusinessStateKey.WXOrderCount,
                        ROMWeiXinProxy.Instance.GetNotImportedOrderCount().ToString());
            }
            catch (Exception ex)
            {
                LogUtil.Error("更新未导入订单数量错误", ex);
            }
        }

        private static void StartDownloadNeedImportWxPreOrderCount()
        {
            try
            {
                // Same as above, but for the WXPreOrderCount key.
                SystemBusinessStateBiz.Instance.UpdateValue(SystemBusinessStateBiz.BusinessStateKey.WXPreOrderCount,
                        ROMWeiXinProxy.Instance.GetWxPreOrderCount().ToString());
            }
            catch (Exception ex)
            {
                LogUtil.Error("更新微信预点单数量错误", ex);
            }
        }

        /// <summary>
        /// Only passes true to the sync update for this platform; the order download itself does
        /// not happen in this method. The three methods below follow the same pattern.
        /// </summary>
        private static void StartDownloadMtTakeout()
        {
            try
            {
                SystemBusinessStateBiz.Instance.UpdateMeituanOrderSync(true);
            }
            catch (Exception ex)
            {
                LogUtil.Error("更新未导入订单数量错误", ex);
            }
        }

        private static void StartDownloadElmTakeout()
        {
            try
            {
                SystemBusinessStateBiz.Instance.UpdateElmOrderSync(true);
            }
            catch (Exception ex)
            {
                LogUtil.Error("更新未导入订单数量错误", ex);
            }
        }

        private static void StartDownloadDyTakeout()
        {
            try
            {
                SystemBusinessStateBiz.Instance.UpdateDyOrderSync(true);
            }
            catch (Exception ex)
            {
                LogUtil.Error("更新未导入订单数量错误", ex);
            }
        }

        private static void StartDownloadJDTakeout()
        {
            try
            {
                SystemBusinessStateBiz.Instance.UpdateJDTakeoutOrderSync(true);
            }
            catch (Exception ex)
            {
                LogUtil.Error("更新未导入订单数量错误", ex);
            }
        }

        private static void StartDownLoadBaseData()
        {
            try
            {
                // The same API root and DataSyncService as the order download, but fetching base
                // data instead.
                var apiRoot = ROMBaseDataProxy.Instance.ApiUrl;
                DataSyncService service = new DataSyncService();
                service.DownloadBaseData(apiRoot);
            }
            catch (Exception ex)
            {
                LogUtil.Error("MqttBusinessHandler->下载基础数据错误", ex);
            }
        }

        #endregion

        #region 设置门店在线
        private static System.Threading.Timer setShopOnlineTimer = null;
        /// <summary>
        /// Calls SetShopOnlineStatus at once and then repeatedly. After a success the next call is
        /// 3 min later, and after a failure 2 min later. The local interval is captured by the
        /// callback and reset at the start of each run before being overwritten.
        /// </summary>
        internal static void SetShopOnline()
        {
            int interval = 60000;
            setShopOnlineTimer = new System.Threading.Timer((_) =>
            {
                interval = 60000;
                setShopOnlineTimer.Change(Timeout.Infinite, Timeout.Infinite);
                LogUtil.Debug("启动设置店铺在线服务");
                try
                {
                    LogUtil.Debug("开始设置店铺在线");
                    ROMShopProxy.Instance.SetShopOnlineStatus();
                    //3分钟
                    interval = 3 * 60 * 1000;
                }
                catch (Exception ex)
                {
                    LogUtil.Error("设置在线状态错误", ex);
                    //2分钟
                    interval = 2 * 60 * 1000;
                }
                finally { setShopOnlineTimer.Change(interval, interval); }
            }, null, Timeout.Infinite, interval);
            setShopOnlineTimer.Change(0, interval);
        }
        #endregion
    }
}
