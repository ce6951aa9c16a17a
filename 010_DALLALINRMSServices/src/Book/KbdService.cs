/*
 * Bridges the point-of-sale reservation and dining modules with an external ordering channel named
 * Kbd, which talks over four RabbitMQ queues and an HTTP desk list. Incoming Kbd requests to book,
 * swap, cancel or seat a desk arrive on KBDRequestQuene. Each is turned into a local Reservation
 * through SaveBookOrder, and a reply goes out on DALLALINResponseQuene. Local events such as
 * opening, swapping, cancelling or settling a table are queued as upload tasks by the Created*
 * methods, and UploadTask later sends them as requests on DALLALINRequestQuene. Instance must be
 * read before InitMQSyncClient, because the queue names and the desk mapping both come from it.
 */
using log4net;
using MessagePack;
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Book;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.Common;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.ViewModels.Book.Kbd;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Runtimes;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Services;
using DALLALIN.RMS.Services.Book;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography.X509Certificates;
using DictionaryDataBiz = DALLALIN.RMS.Business.DictionaryDataBiz;

namespace DALLALIN.RMS.Services.Book
{
    /// <summary>
    /// 客必得服务
    /// </summary>
    public class KbdService
    {
        /// <summary>
        /// Consumer for KBDRequestQuene; ReceiveKBDRequest handles its messages. It stays null
        /// until InitMQSyncClient runs.
        /// </summary>
        private RabbitMqSyncClient rabbitMqClientKBDRequest;
        /// <summary>
        /// Consumer for KBDResponseQuene; ReceiveKBDResponse handles its messages.
        /// </summary>
        private RabbitMqSyncClient rabbitMqClientKBDReponse;
        /// <summary>
        /// Publisher for DALLALINRequestQuene. It is built with no receive callback, so it is only
        /// used through PushMQToKbd.
        /// </summary>
        private RabbitMqSyncClient rabbitMqClientDALLALINRequest;
        /// <summary>
        /// Publisher for DALLALINResponseQuene, used by PushDallalinResponse. Like the request
        /// publisher, it has no receive callback.
        /// </summary>
        private RabbitMqSyncClient rabbitMqClientDALLALINReponse;

        /// <summary>
        /// Lazily created singleton. The first read of Instance fills every setting and list below;
        /// later reads return the same object unchanged.
        /// </summary>
        private static KbdService _instance = null;
        /// <summary>
        /// False when any queue setting or AppId is missing, when the shop lookup fails or reports
        /// the feature off, or when no Kbd desks could be loaded. CreatedUpload checks it before
        /// queueing any task.
        /// </summary>
        public bool IsEnable { get; set; }
        public string AppId { get; set; }
        /// <summary>
        /// The four queue names are read from dictionary keys in Instance. An unset key becomes an
        /// empty string, which disables the service.
        /// </summary>
        public string KBDRequestQuene { get; set; }
        public string KBDResponseQuene { get; set; }
        public string DALLALINRequestQuene { get; set; }
        public string DALLALINResponseQuene { get; set; }

        public static KbdService Instance
        {
            get
            {
                // The whole setup runs only on the first read. A failed lookup is not retried on
                // later reads, because _instance is already assigned.
                if (_instance == null)
                {
                    _instance = new KbdService();
                    // Each missing dictionary item or null DataValue falls back to an empty
                    // string. The IsNullOrEmpty check below relies on that.
                    _instance.AppId = DictionaryDataBiz.Instance.GetDictionaryItemByKey("KBD_AppId")?.DataValue ?? "";
                    
                    _instance.KBDRequestQuene = DictionaryDataBiz.Instance.GetDictionaryItemByKey("KBD_KBDRequestQuene")?.DataValue ?? "";
                    _instance.KBDResponseQuene = DictionaryDataBiz.Instance.GetDictionaryItemByKey("KBD_KBDResponseQuene")?.DataValue ?? "";
                    _instance.DALLALINRequestQuene = DictionaryDataBiz.Instance.GetDictionaryItemByKey("KBD_DALLALINRequestQuene")?.DataValue ?? "";
                    _instance.DALLALINResponseQuene = DictionaryDataBiz.Instance.GetDictionaryItemByKey("KBD_DALLALINResponseQuene")?.DataValue ?? "";

                    // If any of these five settings is empty, the method returns straight away.
                    // The Kbd desk list and AllTableList then stay as their empty initial lists,
                    // so every desk mapping later yields nothing.
                    if (string.IsNullOrEmpty(_instance.AppId)
                        || string.IsNullOrEmpty(_instance.KBDRequestQuene)
                        || string.IsNullOrEmpty(_instance.KBDResponseQuene)
                        || string.IsNullOrEmpty(_instance.DALLALINRequestQuene)
                        || string.IsNullOrEmpty(_instance.DALLALINResponseQuene))
                    {
                        _instance.IsEnable = false;
                        return _instance;
                    }

                    //门店查询是否有开通客必得
                    try
                    {
                        // The two arguments are passed as they stand to the shop proxy. If this
                        // call throws, IsEnable keeps its default of false, and setup still goes
                        // on to load the table lists.
                        var shopFeature = ROMShopProxy.Instance.GetShopInfo(true, 15);
                        _instance.IsEnable = shopFeature.IsOpenKbd;
                        LogUtil.Info("客必得模块开启状态:" + _instance.IsEnable);
                    }
                    catch(Exception e)
                    {
                        LogUtil.Error("检查门店客必得开通状态error", e);
                    }

                    // InitTableList can block for about two seconds of sleeps plus request time,
                    // because it is called inside the Instance getter.
                    _instance.InitTableList();
                    // Even when the shop has the feature on, an empty desk mapping turns the
                    // service off. Without the mapping, no Kbd desk can be matched to a local
                    // table.
                    if (_instance.KBDTableList == null || _instance.KBDTableList.Count == 0)
                    {
                        LogUtil.Info("初始化客必得桌台列表失败，客必得无法启动！");
                        _instance.IsEnable = false;
                    }

                    // This is the local table list used in SaveBookOrder and
                    // GetKbdOrderByDiningOrderId. It is loaded once here and never refreshed, so
                    // tables created later are not found by those lookups.
                    _instance.AllTableList = TableBiz.Instance.FindDiningTableList();
                }
                return _instance;
            }
        }

        /// <summary>
        /// 初始化桌台列表
        /// </summary>
        public void InitTableList()
        {
            // Allows up to three failed attempts. A successful call breaks out right away and
            // skips the sleep. Two failures followed by a success cost two one-second sleeps.
            int currTryCount = 0;
            while (currTryCount < 3)
            {
                try
                {
                    var respResult = NetUtil.Get($"http://erpdockingapi.kebide.com/api/DeskInfo/GetByAppId?appId={AppId}");
                    // An empty reply still counts as success and ends the loop, leaving
                    // KBDTableList as it was.
                    if (!string.IsNullOrEmpty(respResult))
                    {
                        // Each entry pairs a KbdDeskId (the Kbd side) with a CxjDeskId, which is
                        // matched against a local table's TableSerial.
                        KBDTableList = JsonConvert.DeserializeObject<List<KbdTableInfo>>(respResult);
                    }
                    break;
                }
                catch(Exception e)
                {
                    LogUtil.Error("初始化获取客必得桌台列表error", e);
                    // Only the catch path increments the counter. After the third failure the loop
                    // ends and KBDTableList keeps its previous value.
                    currTryCount++;
                }
                System.Threading.Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Desk mapping between Kbd desk ids and local table serials. It is replaced as a whole by
        /// InitTableList and is read by SaveBookOrder and GetKbdDeskIdByDallalinTableSerial.
        /// </summary>
        private List<KbdTableInfo> KBDTableList = new List<KbdTableInfo>();
        private List<DiningTableInfo> AllTableList = new List<DiningTableInfo>();

        /// <summary>
        /// The private constructor means the service can only be obtained through Instance.
        /// </summary>
        private KbdService()
        {
        }

        /// <summary>
        /// Builds the four queue clients from dictionary settings, using the queue names that
        /// Instance has already filled. Throws if the host, virtual host, user name or password is
        /// empty, or if the port converts to 0.
        /// </summary>
        public void InitMQSyncClient()
        {
            var host = DictionaryDataBiz.Instance.GetDictionaryItemByKey("KBD_RabbitMQHostName")?.DataValue ?? "";
            var vHost = DictionaryDataBiz.Instance.GetDictionaryItemByKey("KBD_RabbitMQVirtualHost")?.DataValue ?? "";
            var username = DictionaryDataBiz.Instance.GetDictionaryItemByKey("KBD_RabbitMQUserName")?.DataValue ?? "";
            var password = DictionaryDataBiz.Instance.GetDictionaryItemByKey("KBD_RabbitMQPassword")?.DataValue ?? "";
            var port = Convert.ToInt32(DictionaryDataBiz.Instance.GetDictionaryItemByKey("KBD_RabbitMQPort")?.DataValue ?? "");
            if (host.IsNullEmpty() || vHost.IsNullEmpty() || username.IsNullEmpty() || password.IsNullEmpty() || port == 0)
            {
                throw new Exception("客必得MQ配置错误");
            }

            // Only the two Kbd queues get a callback, so these are the only clients that deliver
            // incoming messages to this class.
            rabbitMqClientKBDRequest = new RabbitMqSyncClient(host, vHost, port, username, password, KBDRequestQuene, ReceiveKBDRequest);
            rabbitMqClientKBDReponse = new RabbitMqSyncClient(host, vHost, port, username, password, KBDResponseQuene, ReceiveKBDResponse);

            rabbitMqClientDALLALINRequest = new RabbitMqSyncClient(host, vHost, port, username, password, DALLALINRequestQuene, null);
            rabbitMqClientDALLALINReponse = new RabbitMqSyncClient(host, vHost, port, username, password, DALLALINResponseQuene, null);
        }

        #region 内部方法
        /// <summary>
        /// 向客必得发送请求MQ
        /// </summary>
        public void PushDallalinRequest<T>(DallalinRequestModel<T> model)
        {
            // T is the operation-specific payload. The envelope's appid, msgid and operatetype are
            // filled by the caller, as UploadTask does.
            PushMQToKbd(DALLALINRequestQuene, model);
        }

        /// <summary>
        /// 向客必得发送响应MQ
        /// </summary>
        public void PushDallalinResponse(DALLALINResponseModel model)
        {
            // Replies to a Kbd request. The model carries the msgid of the request it answers.
            PushMQToKbd(DALLALINResponseQuene, model);
        }

        /// <summary>
        /// Serialises data with Json.NET and picks the publisher by comparing queueName with the
        /// two outgoing queue names. Any other name, or a publisher that has not been built yet,
        /// ends the call silently with nothing sent.
        /// </summary>
        private void PushMQToKbd(string queneName, object data)
        {
            // Every exception, including one from Publish, is logged and swallowed. Callers such
            // as UploadTask therefore mark a task successful even when the send failed.
            try
            {
                string s = JsonConvert.SerializeObject(data);
                LogUtil.Debug($"推送MQ消息到客必得[QueneName:{queneName},data:{s}]");

                RabbitMqSyncClient mqClient = null;
                if(queneName == DALLALINRequestQuene)
                {
                    mqClient = rabbitMqClientDALLALINRequest;
                }
                else if(queneName == DALLALINResponseQuene)
                {
                    mqClient = rabbitMqClientDALLALINReponse;
                }

                if(mqClient == null)
                {
                    return;
                }

                // The second argument is passed as they stand to RabbitMqSyncClient.Publish.
                mqClient.Publish(s, 3);
            }
            catch(Exception e)
            {
                LogUtil.Error("推送消息到客必得error", e);
            }
        }

        /// <summary>
        /// 接收客必得的消息
        /// </summary>
        public void ReceiveKBDRequest(string msg)
        {
            // Sets up the context user and terminal for this thread before any business call. Runs
            // even for empty messages.
            SetThreadServiceContextUser();
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            // The whole payload, values included, is lowercased. That is why the switch labels are
            // lowercase, and why every string stored from the message, such as orderid and deskid,
            // arrives in lowercase.
            msg = msg.ToLower();
            try
            {
                //仅解析此条消息的指令
                KbdRequestModel<object> resultObjTemp = JsonConvert.DeserializeObject<KbdRequestModel<object>>(msg);
                if(resultObjTemp == null)
                {
                    LogUtil.Error($"客必得消息解析失败,msg:[{msg}]");
                    return;
                }

                LogUtil.Debug($"开始处理客必得业务,OperateType:{resultObjTemp.operatetype},MsgId:{resultObjTemp.msgid}");
                var operateType = resultObjTemp.operatetype;
                // An operatetype that no case names is only logged, and no reply is sent.
                switch (operateType)
                {
                    // New booking: the Kbd order is stored first, then a reservation is created or
                    // updated, and finally the order is linked to the booking id and marked
                    // BookSuccess.
                    case "postpaydesk":
                        {
                            // Every case builds its reply from the request's msgid, so the Kbd
                            // side can pair the reply with its request.
                            var resultObj = new DALLALINResponseModel(resultObjTemp.msgid, AppId);
                            string kbdOrderId = "";
                            try
                            {
                                var tempMsg = JsonConvert.DeserializeObject<KbdRequestModel<KbdRequestModel_PostPayDesk>>(msg);
                                if (tempMsg == null || tempMsg.data == null)
                                {
                                    LogUtil.Error($"客必得消息解析失败,msg:[{msg}]");
                                    throw new Exception("客必得消息解析失败");
                                }
                                kbdOrderId = tempMsg.data.orderid;

                                //保存客必得订单
                                var kbdOrderModel = tempMsg.data.ToKbdOrderDataModel();
                                // The flag true is passed only on this first save of an incoming
                                // order. The swap and cancel paths pass false when they save an
                                // order again.
                                KbdBiz.Instance.Save(kbdOrderModel, true);
                                // Save is expected to set Id. A non-positive Id means the row was
                                // not stored, and the booking is abandoned.
                                if (kbdOrderModel.Id <= 0)
                                {
                                    throw new Exception("客必得订单保存失败");
                                }

                                // The stored PosBookId is mapped to an online reservation id.
                                // SaveBookOrder loads that reservation when the id is positive and
                                // creates a new one otherwise.
                                var olOrderId = KbdBiz.Instance.GetOnlineIdByBookId(kbdOrderModel.PosBookId);

                                //开始走预订流程
                                var response = SaveBookOrder(olOrderId, kbdOrderModel);
                                if (response <= 0)
                                {
                                    throw new Exception("客必得预订失败");
                                }

                                // The returned booking id is stored so that later swap and cancel
                                // messages can find the reservation through PosBookId.
                                KbdBiz.Instance.UpdateBookId(kbdOrderModel.Id, response);
                                KbdBiz.Instance.UpdateOrderStatus(kbdOrderModel.Id, KbdOrderStatus.BookSuccess);

                                resultObj.status = 0;
                            }
                            catch(Exception e)
                            {
                                LogUtil.Error($"客必得预订失败! ", e);
                                // The order is marked BookFail by its Kbd orderid. If parsing
                                // failed before kbdOrderId was set, the empty id is passed as it
                                // stands.
                                KbdBiz.Instance.UpdateYdOrderStatusByOrderId(kbdOrderId, KbdOrderStatus.BookFail);
                                // 40009 is the only failure status this handler sends. Every case
                                // sets it on any caught exception.
                                resultObj.status = 40009;
                            }
                            PushDallalinResponse(resultObj);
                            break;
                        }
                    // Desk swap: only allowed while the stored order is in BookSuccess. The reply
                    // carries only the failure status on error.
                    case "swapdeskreq":
                        {
                            var resultObj = new DALLALINResponseModel(resultObjTemp.msgid, AppId);
                            string kbdOrderId = "";
                            try
                            {
                                KbdRequestModel<KbdRequestModel_SwapDeskReq> model = JsonConvert.DeserializeObject<KbdRequestModel<KbdRequestModel_SwapDeskReq>>(msg);
                                if (model == null || model.data == null)
                                {
                                    LogUtil.Error($"客必得消息解析失败,msg:[{msg}]");
                                    throw new Exception("客必得消息解析失败");
                                }
                                kbdOrderId = model.data.orderid;

                                var orderModel = KbdBiz.Instance.GetOrderByOrderId(kbdOrderId);
                                if(orderModel == null || orderModel.Id <= 0)
                                {
                                    LogUtil.Error($"找不到客必得订单,msg:[{msg}]");
                                    throw new Exception("找不到客必得订单");
                                }

                                //检查订单状态
                                if(orderModel.OrderStatus != (int)KbdOrderStatus.BookSuccess)
                                {
                                    LogUtil.Error($"客必得订单不是预定状态,无法修改桌台,msg:[{msg}]");
                                    throw new Exception("客必得订单不是预定状态,无法修改桌台");
                                }

                                //跟换桌台
                                var deskPeoples = JsonConvert.DeserializeObject<List<KbdRequestModel_PostPayDesk.DeskPeople>>(orderModel.deskpeople);
                                if(deskPeoples != null && deskPeoples.Count > 0)
                                {
                                    // The desk named by odeskid is replaced by tdeskid in the
                                    // stored desk list, keeping its place and people. The
                                    // reservation is then saved again with these desks, because
                                    // SaveBookOrder rebuilds its tables from deskpeople.
                                    var old = deskPeoples.Find(x => x.deskid == model.data.odeskid);
                                    if (old != null) old.deskid = model.data.tdeskid;
                                }
                                orderModel.deskpeople = JsonConvert.SerializeObject(deskPeoples);
                                orderModel.DeskIds = string.Join(",", deskPeoples.Select(x => x.deskid).ToList());
                                // The order is saved with the rewritten desk list before
                                // SaveBookOrder, so the reservation's tables are rebuilt from the
                                // updated deskpeople.
                                KbdBiz.Instance.Save(orderModel, false);

                                //开始走预订流程
                                var olOrderId = KbdBiz.Instance.GetOnlineIdByBookId(orderModel.PosBookId);
                                // Passing the existing online id updates the same reservation
                                // instead of creating a new one.
                                var response = SaveBookOrder(olOrderId, orderModel);
                                if (response <= 0)
                                {
                                    throw new Exception("客必得预订失败");
                                }
                            }
                            catch(Exception e)
                            {
                                LogUtil.Error($"客必得换台失败", e);
                                resultObj.status = 40009;
                            }
                            PushDallalinResponse(resultObj);
                            break;
                        }
                    // Desk cancel: either cancels the whole reservation or drops one desk from it,
                    // depending on how many desks the order holds.
                    case "postcanceldeskreq":
                        {
                            var resultObj = new DALLALINResponseModel(resultObjTemp.msgid, AppId);
                            string kbdOrderId = "";
                            try
                            {
                                KbdRequestModel<KbdRequestModel_PostCancelDeskReq> model = JsonConvert.DeserializeObject<KbdRequestModel<KbdRequestModel_PostCancelDeskReq>>(msg);
                                if (model == null || model.data == null)
                                {
                                    LogUtil.Error($"客必得消息解析失败,msg:[{msg}]");
                                    throw new Exception("客必得消息解析失败");
                                }
                                kbdOrderId = model.data.orderid;
                                var orderModel = KbdBiz.Instance.GetOrderByOrderId(kbdOrderId);
                                if (orderModel == null || orderModel.Id <= 0)
                                {
                                    LogUtil.Error($"找不到客必得订单,msg:[{msg}]");
                                    throw new Exception("找不到客必得订单");
                                }

                                //检查订单状态
                                if (orderModel.OrderStatus != (int)KbdOrderStatus.BookSuccess)
                                {
                                    LogUtil.Error($"客必得订单不是预定状态,无法撤单,msg:[{msg}]");
                                    throw new Exception("客必得订单不是预定状态,无法撤单");
                                }

                                //撤销桌台
                                var deskPeoples = JsonConvert.DeserializeObject<List<KbdRequestModel_PostPayDesk.DeskPeople>>(orderModel.deskpeople);
                                // Unlike the swap case, an empty or unreadable desk list is
                                // rejected before any change is made.
                                if (deskPeoples == null || deskPeoples.Count == 0)
                                {
                                    LogUtil.Error($"客必得订单桌台为空,无法撤单,msg:[{msg}]");
                                    throw new Exception("客必得订单桌台为空,无法撤单");
                                }

                                var olOrderId = KbdBiz.Instance.GetOnlineIdByBookId(orderModel.PosBookId);

                                //撤单
                                if (deskPeoples.Count == 1 && deskPeoples[0].deskid == model.data.deskid)
                                {
                                    Reservation book = new Reservation(olOrderId);
                                    var reasons = ReasonBiz.Instance.FindReasonList(ReasonType.BookCancel);
                                    // Uses the first BookCancel reason the shop has configured, or
                                    // 0 when there is none.
                                    book.Cancel(reasons?.FirstOrDefault()?.ReasonId ?? 0);
                                    KbdBiz.Instance.UpdateOrderStatus(orderModel.Id, KbdOrderStatus.BookCancel);
                                }
                                else
                                {
                                    //如果客必得上送的有多个桌台，则直接退订
                                    var old = deskPeoples.Find(x => x.deskid == model.data.deskid);
                                    // With desks [A, B] and cancel A, the list becomes [B] and the
                                    // reservation is saved again with B's table only. If no desk
                                    // matches, Remove(null) leaves the list unchanged and the same
                                    // desks are saved again.
                                    deskPeoples.Remove(old);
                                    orderModel.deskpeople = JsonConvert.SerializeObject(deskPeoples);
                                    orderModel.DeskIds = string.Join(",", deskPeoples.Select(x => x.deskid).ToList());
                                    KbdBiz.Instance.Save(orderModel, false);

                                    //开始走预订流程
                                    var response = SaveBookOrder(olOrderId, orderModel);
                                    if (response <= 0)
                                    {
                                        throw new Exception("客必得预订失败");
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                LogUtil.Error($"客必得撤单失败", e);
                                resultObj.status = 40009;
                            }
                            PushDallalinResponse(resultObj);
                            break;
                        }
                    // Seating: converts the linked reservation into dining orders on all of its
                    // reserved tables and records the first resulting order.
                    case "opendesk":
                        {
                            var resultObj = new DALLALINResponseModel(resultObjTemp.msgid, AppId);

                            try
                            {
                                var tempMsg = JsonConvert.DeserializeObject<KbdRequestModel<KbdRequestModel_OpenDesk>>(msg);
                                if (tempMsg == null || tempMsg.data == null)
                                {
                                    LogUtil.Error($"客必得消息解析失败,msg:[{msg}]");
                                    throw new Exception("客必得消息解析失败");
                                }
                                var kbdOrderModel = KbdBiz.Instance.GetOrderByOrderId(tempMsg.data.orderid);
                                if(kbdOrderModel == null)
                                {
                                    LogUtil.Error($"客必得订单{tempMsg.data.orderid}还未生成预订单，无法入座");
                                    return;
                                }

                                // When the order has no mapped online reservation, nothing is
                                // converted, and the reply is still sent with its initial status.
                                var olOrderId = KbdBiz.Instance.GetOnlineIdByBookId(kbdOrderModel.PosBookId);
                                if(olOrderId > 0)
                                {
                                    new Reservation();

                                    var olBook = new Reservation(olOrderId);
                                    // BookToOrder receives every reserved table id. The false
                                    // argument is passed as it stands.
                                    var orders = olBook.BookToOrder(olBook.Tables.Select(z => z.DiningTableId).ToList(), false);
                                    if(orders != null && orders.Count > 0)
                                    {
                                        // Only orders[0] is linked to the Kbd order, even when the
                                        // reservation spans several tables.
                                        KbdBiz.Instance.UpdateDiningOrderId(kbdOrderModel.Id, orders[0].OrderId);
                                        KbdBiz.Instance.UpdateOrderStatus(kbdOrderModel.Id, KbdOrderStatus.BookSeat);
                                    }
                                }
                            }
                            catch(Exception e)
                            {
                                LogUtil.Error("客必得开台失败", e);
                                resultObj.status = 40009;
                            }

                            PushDallalinResponse(resultObj);
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                LogUtil.Error($"处理客必得Request消息[{msg}]error", e);
            }
            // Runs after every handled message, whether it succeeded or failed. Reaching this line
            // does not mean the message succeeded.
            LogUtil.Debug("结束处理客必得预订单");
        }

        /// <summary>
        /// 接收客必得的消息
        /// </summary>
        public void ReceiveKBDResponse(string msg)
        {
            try
            {
                //仅解析此条消息的指令
                if (!string.IsNullOrEmpty(msg))
                {
                    var resultObj = JsonConvert.DeserializeObject<KbdResponseModel>(msg);
                }
            }
            catch (Exception e)
            {
                LogUtil.Error($"处理客必得Response消息[{msg}]error", e);
            }
        }
        #endregion

        #region 客必得预订
        /// <summary>
        /// 客必得发起预定
        /// </summary>
        private int SaveBookOrder(int olOrderId, KbdOrderInfo kbdOrderModel)
        {
            // A fresh reservation is the default. It is replaced by the stored one when olOrderId
            // points to an existing online reservation.
            Reservation _reservation = new Reservation();
            if(olOrderId > 0)
            {
                _reservation = new Reservation(olOrderId);
            }

            _reservation.Order.Mobile = kbdOrderModel.Telephone;
            _reservation.Order.RealName = kbdOrderModel.CustomerName;
            // Maps Gender 0 to Sex 1 and Gender 1 to Sex 2. Any other value becomes 0.
            _reservation.Order.Sex = kbdOrderModel.Gender == 0 ? 1 : (kbdOrderModel.Gender == 1 ? 2 : 0);
            _reservation.Order.UserRemark = kbdOrderModel.Favor;

            var bs = BusinessTimeSpanBiz.Instance.GetCurrentBusinessTimespan(kbdOrderModel.MealTime);
            // If no business time span covers MealTime, BusinessTimespanId is left as it was,
            // which on an update is the previous value.
            if (bs != null) { _reservation.BookInfo.BusinessTimespanId = bs.BusinessTimespanId; }

            _reservation.Order.PeopleNum = kbdOrderModel.People.ToInt();
            _reservation.BookInfo.ExpectedArrivalTime = kbdOrderModel.MealTime;
            // The table is held for 12 × 60 = 720 minutes after the expected arrival. An 18:00
            // booking is held until 06:00 the next day.
            _reservation.BookInfo.HoldTime = _reservation.BookInfo.ExpectedArrivalTime.AddMinutes(12 * 60);

            //经试验：堂食如果选择多个桌台，锁台是要全锁，并且如果有一个被占用了 则还是可以堂食开台的，（只是一个锁定操作，也不是占用桌的operateinfo）只是解锁时要全部解锁，展示到低端桌台状态上还是实际是第一台属于另一个桌位了提示桌位被他人预定
            //多选第一个桌即是主桌，也是客必得传来的endesk
            _reservation.EditTables.Clear();
            var deskPeoples = JsonConvert.DeserializeObject<List<KbdRequestModel_PostPayDesk.DeskPeople>>(kbdOrderModel.deskpeople);
            if(deskPeoples != null && deskPeoples.Count > 0)
            {
                deskPeoples.ForEach(desk =>
                {
                    var deskId = desk.deskid;
                    var people = desk.people;
                    // Two lookups map each desk to a table. The Kbd desk id finds a KBDTableList
                    // entry, and that entry's CxjDeskId must equal a local TableSerial in this
                    // shop's org. A desk that fails either lookup is skipped without any error.
                    var kbdTable = KBDTableList.Find(x => x.KbdDeskId == deskId);
                    if (kbdTable != null)
                    {
                        var newTable = this.AllTableList.Find(x => x.TableSerial == kbdTable.CxjDeskId && x.CreatedOrg == ShopConfig.Instance.ShopOrg);
                        if (newTable != null)
                        {
                            _reservation.EditTables.Add(new OlBookTableInfo()
                            {
                                BookTableId = 0,
                                CreatedBy = 0,
                                CreatedOn = DateTime.Now,
                                CreatedOrg = ShopConfig.Instance.ShopOrg,
                                DiningTableId = newTable.DiningTableId,
                                OlOrderId = 0,
                                StatusCode = 1
                            });
                        }
                    }
                });
            }

            // The deposit and the paid amount are both forced to zero for bookings from this
            // channel.
            _reservation.BookInfo.Deposit = _reservation.BookAmountInfo.PaymentMoney = Convert.ToDecimal(0);

            var editTables = new List<string>();
            if(_reservation.EditTables != null && _reservation.EditTables.Count > 0)
            {
                // Builds "id-name" strings only for the log line below. For example, table 12
                // named A1 becomes "12-A1", and a table that cannot be found gets an empty name.
                editTables = _reservation.EditTables.Select(z => new { TableId = z.DiningTableId, TableName = TableBiz.Instance.GetDiningTableById(z.DiningTableId)?.TableName ?? "" }).Select(x => x.TableId + "-" + x.TableName).ToList();
            }
            
            var info = $"客必得发起预定,客必得订单ID:{kbdOrderModel.OrderId},预订人:[{kbdOrderModel.CustomerName}-{kbdOrderModel.Telephone}],预定时间:{kbdOrderModel.MealTime},预定桌台:[{string.Join(",", editTables)}]";
            LogUtil.Info(info);

            var bookId = _reservation.Save();

            LogUtil.Info($"客必得预定成功,客必得订单ID:{kbdOrderModel.OrderId}，预订单ID:{bookId}");
            return bookId;
        }
        #endregion

        /// <summary>
        /// 创建任务
        /// </summary>
        private void CreatedUpload(KbdUploadTaskType taskType, object uploadParam)
        {
            // Nothing is queued while the service is disabled. Events raised during that time are
            // not uploaded later.
            if (!IsEnable)
            {
                return;
            }

            try
            {
                // The anonymous uploadParam objects built by the callers below must keep the same
                // property names as the templates used by UploadTask's DeserializeAnonymousType.
                // Otherwise the values read back are 0 or empty, and the task fails with "no
                // data".
                KbdBiz.Instance.CreatedUpload(taskType, uploadParam);
            }
            catch (Exception e)
            {
                LogUtil.Error("创建客必得上传任务error", e);
            }
        }

        /// <summary>
        /// 保存开台任务
        /// </summary>
        public void CreatedOpenTableTask(long orderId)
        {
            // Only the dining order id is stored. The Kbd order and the desk are resolved when the
            // task runs.
            CreatedUpload(KbdUploadTaskType.OpenTable, new { DiningOrderId = orderId });
        }

        /// <summary>
        /// 换台任务
        /// </summary>
        public void CreatedSwapTableTask(long orderId, string sourceTableSerial, string newTableSerial)
        {
            // Both table codes are local table serials. UploadTask maps them to Kbd desk ids when
            // it sends the task.
            CreatedUpload(KbdUploadTaskType.SwapTable, new { DiningOrderId = orderId, SourceTableCode = sourceTableSerial, NewTableCode = newTableSerial });
        }

        /// <summary>
        /// 保存结账任务
        /// </summary>
        public void CreatedSettleTask(long consumptionId)
        {
            CreatedUpload(KbdUploadTaskType.Settlement, new { ConsumptionId = consumptionId });
        }

        /// <summary>
        /// 追加撤销开台任务
        /// </summary>
        public void CreateCancelOpenTableTask(long diningOrderId, string tableSerial)
        {
            // The table serial is stored with the task because the cancel message names a single
            // desk.
            CreatedUpload(KbdUploadTaskType.CancelOpenTable, new { DiningOrderId = diningOrderId, TableSerial = tableSerial });
        }
        /// <summary>
        /// 执行客必得上传任务
        /// </summary>
        public void UploadTask()
        {
            // Processes every pending task once. Each task's outcome is written back in finally,
            // including when it failed or was skipped.
            var list = KbdBiz.Instance.GetWaitUploadList();
            if(list != null && list.Count > 0)
            {
                list.ForEach(task => 
                {
                    // These two values start as failure with no message. A task type with no case,
                    // or a path that ends without setting them, is recorded in that state.
                    var taskUploadSuccess = false;
                    string taskUploadErrMsg = "";
                    try
                    {
                        var taskType = (KbdUploadTaskType)task.TaskType;
                        switch (taskType)
                        {
                            case KbdUploadTaskType.CancelOpenTable:
                                {
                                    var param = JsonConvert.DeserializeAnonymousType(task.UploadParam, new { DiningOrderId = 0L, TableSerial = "" });
                                    if (param == null || param.DiningOrderId <= 0 || string.IsNullOrEmpty(param.TableSerial))
                                    {
                                        taskUploadErrMsg = "没有同步数据";
                                    }
                                    else
                                    {
                                        var kbdOrderModel = KbdBiz.Instance.GetOrderByDiningOrderId(param.DiningOrderId);
                                        // When no Kbd order is linked to the dining order, nothing
                                        // is sent and the task is recorded as failed with an empty
                                        // message.
                                        if (kbdOrderModel != null)
                                        {
                                            var dallalinRequest = new DallalinRequestModel<DallalinRequestModel_CancelDesk>();
                                            dallalinRequest.appid = AppId;
                                            dallalinRequest.msgid = Guid.NewGuid().ToString();
                                            dallalinRequest.operatetype = "CancelDesk";
                                            dallalinRequest.data = new DallalinRequestModel_CancelDesk();
                                            dallalinRequest.data.orderid = kbdOrderModel.OrderId;
                                            // An unmapped serial gives an empty deskid, and the
                                            // message is still sent.
                                            dallalinRequest.data.deskid = GetKbdDeskIdByDallalinTableSerial(param.TableSerial);
                                            PushDallalinRequest(dallalinRequest);

                                            //更新数据库状态
                                            KbdBiz.Instance.UpdateOrderStatus(kbdOrderModel.Id, KbdOrderStatus.BookCancel);
                                            taskUploadSuccess = true;
                                            taskUploadErrMsg = "";
                                        }
                                    }
                                }
                                break;
                            case KbdUploadTaskType.OpenTable:
                                {
                                    var param = JsonConvert.DeserializeAnonymousType(task.UploadParam, new { DiningOrderId = 0L });
                                    if (param == null || param.DiningOrderId <= 0)
                                    {
                                        taskUploadErrMsg = "没有同步数据";
                                    }
                                    else
                                    {
                                        var table = new DiningTableInfo();
                                        KbdOrderInfo kbdOrder = null;
                                        var diningOrder = new DiningOrderInfo();
                                        // The out values replace the placeholders created above. A
                                        // non-empty error message means the order or its table
                                        // could not be found.
                                        GetKbdOrderByDiningOrderId(param.DiningOrderId, out diningOrder, out kbdOrder, out table, out taskUploadErrMsg);
                                        if (taskUploadErrMsg.IsNullEmpty())
                                        {
                                            //不存在则保存
                                            if(kbdOrder == null)
                                            {
                                                kbdOrder = new KbdOrderInfo();
                                                kbdOrder.DeskIds = GetKbdDeskIdByDallalinTableSerial(table.TableSerial);
                                                kbdOrder.DiningOrderId = diningOrder.OrderId;
                                                kbdOrder.Favor = diningOrder.DiningRemark;
                                                kbdOrder.OrderId = Guid.NewGuid().ToString();
                                                kbdOrder.OrderStatus = (int)KbdOrderStatus.BookSeat;
                                                kbdOrder.People = diningOrder.PeopleNum.ToString();
                                                kbdOrder.StatusCode = (sbyte)DALLALIN.RMS.Business.StatusCodeEnum.Normal;
                                                KbdBiz.Instance.Save(kbdOrder, false);
                                            }

                                            if (kbdOrder.deskpeople.IsNullEmpty())
                                            {
                                                taskUploadErrMsg = "客必得订单没有桌台信息";
                                            }
                                            else
                                            {
                                                var desks = JsonConvert.DeserializeObject<List<KbdRequestModel_PostPayDesk.DeskPeople>>(kbdOrder.deskpeople);
                                                if(desks == null || desks.Count <= 0)
                                                {
                                                    taskUploadErrMsg = "客必得订单没有桌台信息";
                                                }
                                                else
                                                {
                                                    //绑定桌台
                                                    desks.ForEach(desk =>
                                                    {
                                                        var orderDeskPeople = new DallalinRequestModel<DallalinRequestModel_OrderDesk>();
                                                        orderDeskPeople.appid = AppId;
                                                        orderDeskPeople.msgid = Guid.NewGuid().ToString();
                                                        orderDeskPeople.operatetype = "OrderDesk";
                                                        orderDeskPeople.data = new DallalinRequestModel_OrderDesk();
                                                        orderDeskPeople.data.orderid = kbdOrder.OrderId;
                                                        orderDeskPeople.data.deskid = desk.deskid;
                                                        PushDallalinRequest(orderDeskPeople);
                                                    });

                                                    //更新数据库状态
                                                    KbdBiz.Instance.UpdateDiningOrderId(kbdOrder.Id, param.DiningOrderId);
                                                    KbdBiz.Instance.UpdateOrderStatus(kbdOrder.Id, KbdOrderStatus.BookSeat);
                                                    taskUploadSuccess = true;
                                                    taskUploadErrMsg = "";
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            case KbdUploadTaskType.Settlement:
                                {
                                    var param = JsonConvert.DeserializeAnonymousType(task.UploadParam, new { ConsumptionId = 0L });
                                    if (param == null || param.ConsumptionId <= 0)
                                    {
                                        taskUploadErrMsg = "没有同步数据";
                                    }
                                    else
                                    {
                                        // A consumption with id 0 or less counts as not found.
                                        var consumption = ConsumptionBiz.Instance.Get(param.ConsumptionId);
                                        if (consumption == null || consumption.ConsumptionId <= 0)
                                        {
                                            taskUploadErrMsg = "无法找到消费单";
                                        }
                                        else
                                        {
                                            //查找消费单对应的所有订单
                                            var consumptionPaymentList = ConsumptionPaymentBiz.Instance.FindConsumptionPaymentList(consumption.ConsumptionId, consumption.BusinessDate);
                                            // A consumption can cover several dining orders, for
                                            // example merged tables. Each order is handled on its
                                            // own below.
                                            var orders = OrderBiz.Instance.GetOrderByConsumptionId(param.ConsumptionId);
                                            if (orders == null || orders.Count <= 0)
                                            {
                                                taskUploadErrMsg = "通过消费单无法找到订单";
                                            }
                                            else
                                            {
                                                // taskUploadSuccess and taskUploadErrMsg are shared
                                                // by every iteration, so the value written in
                                                // finally is whatever the last order processed left.
                                                // Each return inside this lambda skips only that
                                                // order.
                                                orders.ForEach(order =>
                                                {
                                                    var table = new DiningTableInfo();
                                                    KbdOrderInfo kbdOrder = null;
                                                    var diningOrder = new DiningOrderInfo();
                                                    GetKbdOrderByDiningOrderId(order.OrderId, out diningOrder, out kbdOrder, out table, out taskUploadErrMsg);
                                                    if (!taskUploadErrMsg.IsNullEmpty())
                                                    {
                                                        return;
                                                    }

                                                    if (kbdOrder == null)
                                                    {
                                                        taskUploadErrMsg = "无法找到客必得订单";
                                                        return;
                                                    }

                                                    var settle = new DallalinRequestModel<DallalinRequestModel_Paydeskpro>();
                                                    settle.appid = AppId;
                                                    settle.msgid = Guid.NewGuid().ToString();
                                                    settle.operatetype = "Paydeskpro";
                                                    settle.data = new DallalinRequestModel_Paydeskpro();
                                                    settle.data.orderid = kbdOrder.OrderId;
                                                    // The desk is each order's own table, mapped to its
                                                    // Kbd desk id.
                                                    settle.data.deskid = GetKbdDeskIdByDallalinTableSerial(table.TableSerial);
                                                    settle.data.tradenumber = consumption.SerialNumber;

                                                    //如果消费单只有一个订单或者是主订单 则需要发客必得
                                                    if (orders.Count == 1 || order.IsMain == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes)
                                                    {
                                                        settle.data.money = orders.Sum(x => x.NeedPayAmount);
                                                        settle.data.paidmoney = orders.Sum(x => x.NeedPayAmount);
                                                        settle.data.discount = 0;
                                                        settle.data.chargemoney = 0;
                                                        settle.data.pointsmoney = 0;
                                                        settle.data.people = orders.Sum(x => x.PeopleNum);
                                                        settle.data.tables = 0;

                                                        var paymentList = new List<string>();
                                                        if (consumptionPaymentList != null && consumptionPaymentList.Count > 0)
                                                        {
                                                            consumptionPaymentList.ForEach(x =>
                                                            {
                                                                // Each payment becomes "name=amount", and the pairs
                                                                // are joined by commas, as in "Cash=80,Card=70". A
                                                                // payment type that cannot be found is left out.
                                                                var payment = PaymentPatternBiz.Instance.GetById(x.PaymentTypeId);
                                                                if(payment != null)
                                                                {
                                                                    paymentList.Add(
                                                                        string.Format("{0}={1}", payment.PaymentPatternName, x.PaymentMoney)
                                                                        );
                                                                }
                                                            });
                                                        }
                                                        settle.data.othermoney = paymentList.Count > 0 ? string.Join(",", paymentList) : "";
                                                        settle.data.reservationmoneytype = 0;
                                                        settle.data.usemoney = 0;
                                                        settle.data.netincomemoney = orders.Sum(x => x.NeedPayAmount);
                                                    }
                                                    // Seconds since 1970-01-01 UTC, cast to int. This is
                                                    // set for every order, main or not.
                                                    settle.data.tradetime = (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
                                                    PushDallalinRequest(settle);

                                                    //更改订单状态
                                                    KbdBiz.Instance.UpdateOrderStatus(kbdOrder.Id, KbdOrderStatus.Settlement);
                                                    taskUploadSuccess = true;
                                                    taskUploadErrMsg = "";
                                                });
                                            }
                                        }
                                    }
                                }
                                break;
                            case KbdUploadTaskType.SwapTable:
                                {
                                    var param = JsonConvert.DeserializeAnonymousType(task.UploadParam, new { DiningOrderId = 0L, SourceTableCode = "", NewTableCode = "" });
                                    if (param == null || param.DiningOrderId <= 0)
                                    {
                                        taskUploadErrMsg = "没有同步数据";
                                    }
                                    else
                                    {
                                        var table = new DiningTableInfo();
                                        KbdOrderInfo kbdOrder = null;
                                        var diningOrder = new DiningOrderInfo();
                                        GetKbdOrderByDiningOrderId(param.DiningOrderId, out diningOrder, out kbdOrder, out table, out taskUploadErrMsg);
                                        if (taskUploadErrMsg.IsNullEmpty())
                                        {
                                            // With no linked Kbd order, the task ends without
                                            // sending anything. Finally still records it as failed
                                            // with an empty message.
                                            if (kbdOrder == null)
                                            {
                                                return;
                                            }

                                            var swapTable = new DallalinRequestModel<DallalinRequestModel_SwapTable>();
                                            swapTable.appid = AppId;
                                            swapTable.msgid = Guid.NewGuid().ToString();
                                            swapTable.operatetype = "SwapDesk";
                                            swapTable.data = new DallalinRequestModel_SwapTable();
                                            swapTable.data.orderid = kbdOrder.OrderId;
                                            // Both local serials are mapped to Kbd desk ids. An
                                            // unmapped serial gives an empty id in the message.
                                            swapTable.data.odeskid = GetKbdDeskIdByDallalinTableSerial(param.SourceTableCode);
                                            swapTable.data.tdeskid = GetKbdDeskIdByDallalinTableSerial(param.NewTableCode);
                                            PushDallalinRequest(swapTable);

                                            taskUploadSuccess = true;
                                            taskUploadErrMsg = "";
                                        }
                                    }
                                }
                                break;
                        }
                    }
                    catch(Exception e) 
                    {
                        LogUtil.Error($"上传客必得数据error", e);
                    }
                    finally 
                    {
                        // Runs for every task, including after an exception, so a task that throws
                        // is recorded as failed with whatever message was set before the throw.
                        KbdBiz.Instance.UpdateUploadStatus(task.Id, taskUploadSuccess, taskUploadErrMsg);
                    }
                });
            }
        }

        /// <summary>
        /// 根据订单ID获取客必得绑定的订单以及桌台信息
        /// </summary>
        private void GetKbdOrderByDiningOrderId(long diningOrderId, out DiningOrderInfo diningOrderInfo, out KbdOrderInfo kbdOrder, out DiningTableInfo table, out string errorMsg)
        {
            errorMsg = "";
            kbdOrder = null;
            table = null;
            diningOrderInfo = null;

            // The dining order is returned through the out value before the null check, so callers
            // get null together with the error message.
            var diningOrder = OrderBiz.Instance.GetOrder(diningOrderId);
            diningOrderInfo = diningOrder;
            if(diningOrder == null)
            {
                errorMsg = "无法找到线下订单";
                return;
            }

            if (diningOrder.OrderId > 0)
            {
                kbdOrder = KbdBiz.Instance.GetOrderByDiningOrderId(diningOrder.OrderId);
            }

            //开台时，传到中台的开台编号并没有被派发到每个订单 在上传客必渠道演示的时候对应的开台编号必须要有 所以并台开台离开堂食调用这里 就将主订单与子订单编号全部切换
            if (diningOrder.GroupSerial > 0 && diningOrder.IsMain == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.No)
            {
                var relationOrders = OrderBiz.Instance.FindRelationOrdersByWholeId(diningOrder.WholeBillId);
                if (relationOrders != null && relationOrders.Count > 0)
                {
                    var mainOrder = relationOrders.Find(x => x.IsMain == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes);
                    if (mainOrder != null && mainOrder.OrderId > 0)
                    {
                        diningOrder.BookOrderId = mainOrder.BookOrderId;
                    }
                }
            }

            // Uses the table list cached in Instance, so a table added after start-up gives the
            // "table not found" error.
            table = AllTableList.Find(x => x.DiningTableId == diningOrder.DiningTableId);
            if(table == null)
            {
                errorMsg = $"无法找到线下桌台[ID:{diningOrder.DiningTableId}]";
                return;
            }

            // This fallback is used only when no Kbd order is linked to the dining order itself.
            // It maps the online reservation id back to a booking id, and then to the Kbd order
            // made for that booking.
            var bookId = KbdBiz.Instance.GetBookIdByOnlineId(diningOrder.BookOrderId);
            if(kbdOrder == null && bookId > 0)
            {
                kbdOrder = KbdBiz.Instance.GetOrderByBookId(bookId);
            }
        }

        /// <summary>
        /// 获取客必得桌台编号
        /// </summary>
        private string GetKbdDeskIdByDallalinTableSerial(string tableSerial)
        {
            // Reverse of the desk mapping used in SaveBookOrder: a local table serial is mapped to
            // its Kbd desk id. An unmapped serial, or an empty KBDTableList, gives an empty
            // string.
            return KBDTableList.Find(x => x.CxjDeskId == tableSerial)?.KbdDeskId ?? "";
        }

        /// <summary>
        /// Message callbacks run outside any request, so each message sets its own context user and
        /// terminal before business code runs.
        /// </summary>
        private void SetThreadServiceContextUser()
        {
            ServiceContext.Current.ContextUser = new DefaultServiceContextUser();
            // The staff serial "0000" is looked up. If it is not found, an empty LoginInfo is used
            // and the handling goes on.
            var user = StaffBiz.Instance.GetStaffByStaffSerial("0000");
            var loginInfo = new LoginInfo();
            if (user != null)
            {
                loginInfo.StaffId = user.StaffId;
                loginInfo.LoginName = user.StaffSerial;
                loginInfo.UserName = user.StaffName;
            }

            ServiceContext.Current.User = loginInfo;
            ServiceContext.Current.RequestTerminal = InitTerminal();
        }

        /// <summary>
        /// Builds a POS terminal identity for the service context. The name comes from the
        /// machine's host name, the IP from the runtime, and the code from the current MAC address.
        /// </summary>
        private static IRequestTerminal InitTerminal()
        {
            var terminal = new DefaultRequestTerminal();
            terminal.TerminalType = TerminalsType.POS;
            try
            {
                // If the host name cannot be read, Name is left unset and no error is raised.
                terminal.Name = System.Net.Dns.GetHostName();
            }
            catch
            {
            }
            terminal.IP = AppRuntimes.CurrentIP;
            terminal.Code = AppRuntimes.CurrentMacAddress;

            var isExist = PosComputerBiz.Instance.GetPosComputerInfoByCode(terminal.Code);

            // The id returned by CreatePosComputerInfo becomes the terminal id. This call runs
            // once for every incoming Kbd request.
            terminal.TerminalId = PosComputerBiz.Instance.CreatePosComputerInfo(terminal);
            return terminal;
        }
    }
}
