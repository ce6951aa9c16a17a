/*
 * Connects the local reservation and dining system to a remote reservation open API over HTTP with
 * JSON bodies. Inbound, SyncYmsBookOrder pulls remote booking orders and turns each one into a
 * local reservation: it creates or updates the booking, seats it into a dining order, or cancels
 * it. Each order is then acknowledged back through ConfirmBookOrder. Outbound, the Created*Task
 * methods queue upload tasks through YmsBiz, and the parameterless UploadYms later drains that
 * queue and PUTs status updates. The access token and its timestamp live in the dictionary store,
 * and failures whose message mentions a token reset that timestamp so the next read fetches a new
 * token. The singleton checks whether the module is enabled, and a background loop retries that
 * check once a minute until it succeeds.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.ViewModels.ThirdTakeout.Yms;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Evt.Framework.Common;
using DALLALIN.RMS.Business.ThirdTakeout;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using System.Linq;

namespace DALLALIN.RMS.Services.Book
{
    /// <summary>
    /// 宴秘书相关
    /// </summary>
    public class YmsService
    {
        /// <summary>
        /// Created on the first read of Instance and then reused for the life of the process.
        /// </summary>
        private static YmsService _instance = null;
        /// <summary>
        /// Shared state between Instance and the background loop: 0 means no result yet, 1 means
        /// the last check threw and should be retried, and 2 means IsEnable holds a real answer and
        /// the loop may stop.
        /// </summary>
        public static int IsGetRealOpenStatus { get; set; } = 0;

        /// <summary>
        /// 门店接口
        /// </summary>
        public static readonly string Yms_Sync_Table = "https://ymsopenapi.yanmishu.cn/yidingopen/sync/tables";
        /// <summary>
        /// 时段接口
        /// </summary>
        public static readonly string Yms_Sync_BusinessTimespan = "https://ymsopenapi.yanmishu.cn/yidingopen/sync/mealtypes ";
        /// <summary>
        /// 商品接口
        /// </summary>
        public static readonly string Yms_Sync_Dish_Normal = "https://ymsopenapi.yanmishu.cn/yidingopen/sync/dishes";
        /// <summary>
        /// 套餐接口
        /// </summary>
        public static readonly string Yms_Sync_Dish_Package = "https://ymsopenapi.yanmishu.cn/yidingopen/sync/dish/pkg";

        /// <summary>
        /// 获取AccessToken
        /// </summary>
        private const string Yms_Get_AccessToken = "https://ymsopenapi.yanmishu.cn/yidingopen/auth/token?appid={0}&secret={1}";
        /// <summary>
        /// 获取预订单
        /// </summary>
        private const string Yms_Get_Orders = "https://ymsopenapi.yanmishu.cn/yidingopen/resv/orders?access_token={0}";
        /// <summary>
        /// 获取预订单菜品
        /// </summary>
        private const string Yms_Get_OrderDish = "https://ymsopenapi.yanmishu.cn/yidingopen/resv/hh_dishes/V2?access_token={0}&resv_order={1}&order_type=1";
        /// <summary>
        /// 确定预订单
        /// </summary>
        private const string Yms_Confirm_Orders = "https://ymsopenapi.yanmishu.cn/yidingopen/resv/orders";
        /// <summary>
        /// 更新预订单信息
        /// </summary>
        private const string Yms_Update_Orders = "https://ymsopenapi.yanmishu.cn/yidingopen/resv/hh_orders";

        /// <summary>
        /// Holds the configuration read by YmsSetting; it stays null until a read succeeds.
        /// </summary>
        private YmsSettingVModel _YmsSetting = null;
        /// <summary>
        /// The first read constructs the service, which starts the retry loop. It then queries the
        /// shop info on the calling thread to set IsEnable, so that first caller waits for that
        /// request.
        /// </summary>
        public static YmsService Instance
        {
            get
            {
                if (YmsService._instance == null)
                {
                    // The instance is assigned before the shop query runs, so a failing query
                    // still leaves a usable instance with IsEnable at false until the background
                    // loop succeeds.
                    YmsService._instance = new YmsService();
                    try
                    {
                        // The arguments true and 15 are passed exactly as the retry loop passes
                        // them, so both paths read the same shop info.
                        var res = ROMShopProxy.Instance.GetShopInfo(true, 15);
                        YmsService._instance.IsEnable = res.IsOpenYms;
                        LogUtil.Info("宴秘书模块开启状态:" + YmsService._instance.IsEnable.ToString());
                        // Setting 2 makes the background loop leave at its next check.
                        YmsService.IsGetRealOpenStatus = 2;
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("检查门店宴秘书开通状态error", ex);
                        // Setting 1 hands the retry to the background loop, which tries again once
                        // a minute.
                        YmsService.IsGetRealOpenStatus = 1;
                    }
                }
                // Later reads skip the check entirely, even while IsEnable is still being retried
                // in the background.
                return YmsService._instance;
            }
        }

        private YmsService()
        {
            // The loop starts before Instance has stored any result, so its first pass can see 0,
            // in which case it only sleeps for a minute.
            this.GetRealOpenStatus();
        }

        /// <summary>
        /// 获取真实的开启状态
        /// </summary>
        private void GetRealOpenStatus()
        {
            // Runs on a thread-pool thread, which the loop keeps blocked through Thread.Sleep
            // until the status reaches 2.
            Task.Run(() =>
            {
                // Leaves only when the status is 2, whether Instance set it or this loop did.
                while (YmsService.IsGetRealOpenStatus != 2)
                {
                    try
                    {
                        // With status 0 nothing is tried in this round; the loop waits for
                        // Instance to report its first result.
                        if (YmsService.IsGetRealOpenStatus == 1)
                        {
                            try
                            {
                                // Makes the same query as Instance; on success it updates IsEnable
                                // on the shared singleton.
                                var res = ROMShopProxy.Instance.GetShopInfo(true, 15);
                                IsEnable = res.IsOpenYms;
                                LogUtil.Info("宴秘书模块开启状态:" + IsEnable.ToString());
                                YmsService.IsGetRealOpenStatus = 2;
                                // Leaves at once instead of sleeping another minute before the
                                // while condition is checked again.
                                break;
                            }
                            catch (Exception ex)
                            {
                                LogUtil.Error("检查门店宴秘书开通状态error", ex);
                                // Keeps the status at 1 so the next pass, a minute later, tries
                                // again.
                                YmsService.IsGetRealOpenStatus = 1;
                            }
                        }
                    }
                    catch { }
                    // 1000 * 60 = 60000 ms, so failed checks are retried once a minute.
                    Thread.Sleep(1000 * 60);
                }
            });
        }

        /// <summary>
        /// 模块是否开启
        /// </summary>
        public bool IsEnable { get; set; }

        /// <summary>
        /// 配置
        /// </summary>
        private YmsSettingVModel YmsSetting
        {
            get
            {
                // Read once and then cached for the life of the instance. A change to Yms_AppId or
                // Yms_Secret in the dictionary is not seen until restart. If the read throws,
                // nothing is cached, an empty model is returned and the next read tries again.
                if (this._YmsSetting == null)
                {
                    try
                    {
                        var setting = new YmsSettingVModel();
                        // A missing dictionary item gives "" rather than null, so AccessToken can
                        // treat an unconfigured key as empty.
                        setting.AppId = DictionaryDataBiz.Instance.GetDictionaryItemByKey("Yms_AppId", DictionaryDataTypeEnums.APISetting)?.DataValue ?? "";
                        setting.Secret = DictionaryDataBiz.Instance.GetDictionaryItemByKey("Yms_Secret", DictionaryDataTypeEnums.APISetting)?.DataValue ?? "";
                        this._YmsSetting = setting;
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("宴秘书获取配置错误,请检查宴秘书配置!", ex);
                    }
                }

                // When the read failed, a fresh model is returned each time. AccessToken treats
                // null or empty AppId or Secret as not configured and returns "".
                return this._YmsSetting ?? new YmsSettingVModel();
            }
        }

        /// <summary>
        /// 获取AccessToken
        /// </summary>
        public string AccessToken
        {
            get
            {
                // Every read goes back to the dictionary store, so callers that read AccessToken
                // more than once in a method pay for a lookup each time and may start a fresh
                // token request each time.
                string token = DictionaryDataBiz.Instance.GetDictionaryItemByKey("YMS_Token", DictionaryDataTypeEnums.APISetting)?.DataValue ?? "";
                // Reads back the stored timestamp, which is written in the "yyyy-MM-dd HH:mm:ss"
                // format below.
                DateTime lastDate = TryConvertUtil.ToDateTime(DictionaryDataBiz.Instance.GetDictionaryItemByKey("YMS_LastAccessTokenTime", DictionaryDataTypeEnums.APISetting)?.DataValue ?? "");
                // Refreshes when the token is empty or more than 12 hours old. Example: stored at
                // 08:00 and read at 20:30 gives 12.5 hours, so a refresh runs; read at 19:59 gives
                // about 11.98 hours, so the cached token is returned. A reset to DateTime.MinValue
                // always exceeds the limit.
                if ((DateTime.Now - lastDate).TotalHours > 12 || string.IsNullOrEmpty(token))
                {
                    var appid = this.YmsSetting.AppId;
                    var secret = this.YmsSetting.Secret;
                    if (string.IsNullOrEmpty(appid) || string.IsNullOrEmpty(secret))
                    {
                        // Returns "" without touching the stored values. SyncYmsBookOrder treats
                        // an empty token as a reason to skip its work.
                        return "";
                    }

                    try
                    {
                        // The app id and secret are placed into the query string of a GET request.
                        string apiResult = NetUtil.Get(string.Format(YmsService.Yms_Get_AccessToken, appid, secret));
                        if (!string.IsNullOrEmpty(apiResult))
                        {
                            // Only data.access_token is read from the reply. If the reply carries
                            // no data object, reading it throws and the catch below clears the
                            // token.
                            var obj = JsonConvert.DeserializeAnonymousType(apiResult, new { error_code = 0, error_msg = "", data = new { access_token = "" } });
                            if (obj != null)
                            {
                                token = obj.data.access_token;
                                if (!string.IsNullOrEmpty(token))
                                {
                                    // The timestamp moves forward only when a non-empty token
                                    // arrived; otherwise the previous timestamp is written back
                                    // unchanged.
                                    lastDate = DateTime.Now;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("宴秘书获取AccessToken错误,appid:" + appid + ",请检查宴秘书配置!", ex);
                        // Clears the token so that an empty value is stored and the next read
                        // tries again.
                        token = "";
                    }
                    // An empty token is stored as well. Because emptiness alone triggers a
                    // refresh, every later read keeps retrying until a token is obtained.
                    DictionaryDataBiz.Instance.SetDictionaryItemByKey("YMS_Token", token, DictionaryDataTypeEnums.APISetting);
                    // Uses the same format that the timestamp read above expects.
                    DictionaryDataBiz.Instance.SetDictionaryItemByKey("YMS_LastAccessTokenTime", lastDate.ToString("yyyy-MM-dd HH:mm:ss"), DictionaryDataTypeEnums.APISetting);
                }

                // Can be "" when the module is not configured or the request failed; callers must
                // check for that.
                return token;
            }
        }

        /// <summary>
        /// 同步基础数据(桌台/时段/菜品)
        /// </summary>
        public void SyncBasicData()
        {
            //同步桌台
            try
            {
                // Each of the three groups has its own try, so a failure in one group is logged
                // and the others still run.
                this.SyncTable();
                // Success is logged whenever the call returns without throwing; the reply's
                // error_code is not inspected here.
                LogUtil.Info("同步宴秘书桌台成功！");
            }
            catch (Exception ex)
            {
                LogUtil.Error("同步宴秘书桌台失败", ex);
            }

            //同步时段
            try
            {
                this.SyncBusinessTimespan();
                LogUtil.Info("同步宴秘书时段成功！");
            }
            catch (Exception ex)
            {
                LogUtil.Error("同步宴秘书时段失败", ex);
            }

            //同步菜品
            try
            {
                // Normal dishes and packages share one try, so if normal dishes throw, the package
                // step is skipped.
                this.SyncNormalDish();
                this.SyncPackageDish();
                LogUtil.Info("同步宴秘书商品成功！");
            }
            catch (Exception ex)
            {
                LogUtil.Error("同步宴秘书商品失败", ex);
            }
        }

        /// <summary>
        /// 同步桌台
        /// </summary>
        private void SyncTable()
        {
            // The request model is built by YmsBiz, and only the token is added here.
            var param = DALLALIN.RMS.Business.ThirdTakeout.YmsBiz.Instance.GetSyncTableModel();
            // The token is set just before serializing; an empty token is sent as is.
            param.access_token = this.AccessToken;
            // The reply is parsed into the same error_code/error_msg shape used by the other sync
            // calls, but nothing checks it, so a rejected sync does not throw.
            var apiResult = NetUtil.Post(Yms_Sync_Table, JsonConvert.SerializeObject(param));
            var ret = JsonConvert.DeserializeAnonymousType(apiResult, new { error_code = 0, error_msg = "" });
        }

        /// <summary>
        /// 同步时段
        /// </summary>
        private void SyncBusinessTimespan()
        {
            // Same flow as SyncTable, using the meal-time-slot model and endpoint.
            var param = DALLALIN.RMS.Business.ThirdTakeout.YmsBiz.Instance.GetSyncBusinessTimespanModel();
            param.access_token = this.AccessToken;
            var apiResult = NetUtil.Post(Yms_Sync_BusinessTimespan, JsonConvert.SerializeObject(param));
            var ret = JsonConvert.DeserializeAnonymousType(apiResult, new { error_code = 0, error_msg = "" });
        }

        /// <summary>
        /// 同步普通商品
        /// </summary>
        private void SyncNormalDish()
        {
            // Same flow as SyncTable, using the normal-dish model and endpoint.
            var param = DALLALIN.RMS.Business.ThirdTakeout.YmsBiz.Instance.GetSyncDishModel_Normal();
            param.access_token = this.AccessToken;
            var apiResult = NetUtil.Post(Yms_Sync_Dish_Normal, JsonConvert.SerializeObject(param));
            var ret = JsonConvert.DeserializeAnonymousType(apiResult, new { error_code = 0, error_msg = "" });
        }

        /// <summary>
        /// 同步套餐
        /// </summary>
        private void SyncPackageDish()
        {
        }

        /// <summary>
        /// 同步预订单
        /// </summary>
        public void SyncYmsBookOrder()
        {
            string apiResult;
            try
            {
                // Returns quietly when no token can be had, for example when the app id or secret
                // is not configured.
                if (string.IsNullOrEmpty(this.AccessToken))
                {
                    return;
                }
                // Reads AccessToken a second time; this normally returns the value just cached in
                // the dictionary.
                apiResult = NetUtil.Get(string.Format(YmsService.Yms_Get_Orders, this.AccessToken));
                if (string.IsNullOrEmpty(apiResult))
                {
                    return;
                }
                // requestId from this reply is echoed back in every ConfirmBookOrder call below,
                // which ties the acknowledgements to this batch.
                var obj = JsonConvert.DeserializeAnonymousType(apiResult, new { error_code = 0, error_msg = "", requestId = "", data = new List<YmsBookOrderVModel>() });
                // An error reply is logged, but the method does not return here. It falls through
                // to the data check, which usually ends it when no orders came back.
                if (obj == null || obj.error_code != 0)
                {
                    string msg = obj?.error_msg ?? "";
                    LogUtil.Error($"宴秘书请求失败,返回code:{obj?.error_code},返回值:{msg}");
                    // This check is case-sensitive, unlike the lowercase check in the outer catch.
                    // A matching message resets the timestamp to DateTime.MinValue so the next
                    // AccessToken read fetches a new token.
                    if (msg.Contains("token"))
                    {
                        DictionaryDataBiz.Instance.SetDictionaryItemByKey("YMS_LastAccessTokenTime", DateTime.MinValue.ToString("yyyy-MM-dd HH:mm:ss"), DictionaryDataTypeEnums.APISetting);
                    }
                }
                if (obj == null || obj.data == null || obj.data.Count == 0)
                {
                    return;
                }
                LogUtil.Debug("宴秘书接收订单:【" + JsonConvert.SerializeObject(obj.data) + "】");
                // Each order is handled inside its own try. A failing order is logged and
                // acknowledged with the exception text, and the remaining orders still run.
                obj.data.ForEach(x =>
                {
                    try
                    {
                        // The table is looked up only for the log line below and may be null,
                        // hence the null-conditional.
                        DiningTableInfo table = TableBiz.Instance.GetDiningTableBySerial(x.table_code);
                        LogUtil.Debug("开始处理【宴秘书】订单，单号:[" + x.resv_order + "],状态:[" + ((YmsOrderStatus)x.status).ToString() + "],桌台:[" + table?.TableName + "],预订人:[" + x.vip_name + "],预订手机:[" + x.vip_phone + "],预订时间:[" + x.resv_date + " " + x.dest_time + "]");

                        //预订单
                        if (x.status == 1 || x.status == 6)
                        {
                            YmsOrderInfo _model_old = YmsBiz.Instance.GetModelByResvOrder(x.resv_order);

                            // Converts the remote order into the local model; the status mapping
                            // is done by ToYmsOrderDataModel.
                            YmsOrderInfo YmsOrderInfo = x.ToYmsOrderDataModel();
                            // A converted SwapTable status is stored as 1, so a table change is
                            // kept as an ordinary booking carrying the new table code.
                            if (YmsOrderInfo.OrderStatus == (sbyte)YmsOrderStatus.SwapTable)
                            {
                                YmsOrderInfo.OrderStatus = 1;
                            }
                            // Keeps the full remote order as JSON in Detail for later inspection.
                            YmsOrderInfo.Detail = CommonUtil.ToJSON2(x);
                            // The local record is saved before dishes are fetched, so it exists
                            // even if the booking step below fails.
                            YmsBiz.Instance.Save(YmsOrderInfo);

                            // GetYmsOrderDish catches its own errors and can return an empty or
                            // partial list, so the booking may be saved with fewer dishes than
                            // ordered.
                            var dishList = this.GetYmsOrderDish(x.resv_order);

                            // A positive id means an online reservation already exists for this
                            // booking and SaveBookOrder edits it; otherwise a new one is created.
                            int olOrderId = YmsBiz.Instance.GetOnlineIdByBookId(YmsOrderInfo.PosBookId);
                            // SaveBookOrder catches its own errors and returns 0 on failure, which
                            // skips the link update below.
                            int bookId = YmsService.SaveBookOrder(olOrderId, YmsOrderInfo, dishList);
                            if (bookId > 0)
                            {
                                // Links the local record to the saved reservation id so that later
                                // status changes can find it.
                                YmsBiz.Instance.UpdateYdOrderBookId(YmsOrderInfo.YmsOrderId, bookId);
                            }
                        }

                        //入座
                        if (x.status == 2)
                        {
                            // Seating needs an earlier booking record, so an order that arrives
                            // directly with status 2 is refused.
                            YmsOrderInfo YmsOrderInfo = YmsBiz.Instance.GetModelByResvOrder(x.resv_order);
                            if (YmsOrderInfo == null)
                            {
                                LogUtil.Error($"宴秘书订单{x.resv_order}还未生成预订单，无法入座");
                                // The throw goes to the per-order catch, which sends this message
                                // back as the order's acknowledgement text.
                                throw new Evt.Framework.Common.MessageException($"宴秘书订单{x.resv_order}还未生成预订单，无法入座");
                            }

                            // This is the online order id, which is the id the Reservation
                            // constructor takes.
                            int bookId = YmsBiz.Instance.GetOnlineIdByBookId(YmsOrderInfo.PosBookId);
                            if (bookId > 0)
                            {
                                Reservation order = new Reservation();
                                order = new Reservation(bookId);
                                // Turns the booking into dining orders for every table reserved on
                                // it.
                                var diningOrders = order.BookToOrder(order.Tables.Select(z => z.DiningTableId).ToList(), false);
                                // Only the first dining order's id is stored, even when several
                                // tables produce several orders.
                                if (diningOrders != null && diningOrders.Count > 0)
                                    YmsBiz.Instance.UpdateYdDiningOrderId(YmsOrderInfo.YmsOrderId, diningOrders[0].OrderId);
                            }
                        }

                        //退单
                        if (x.status == 4)
                        {
                            // Cancellation acts only on a record still in Book state with a local
                            // booking id; any other state is left unchanged but is still
                            // acknowledged below.
                            YmsOrderInfo YmsOrderInfo = YmsBiz.Instance.GetModelByResvOrder(x.resv_order);
                            if (YmsOrderInfo != null && YmsOrderInfo.PosBookId > 0 && YmsOrderInfo.OrderStatus == (sbyte)YmsOrderStatus.Book)
                            {
                                int onlineOrderId = YmsBiz.Instance.GetOnlineIdByBookId(YmsOrderInfo.PosBookId);

                                Reservation reservation = new Reservation(onlineOrderId);
                                List<ReasonInfo> reasonList = ReasonBiz.Instance.FindReasonList(ReasonType.BookCancel);
                                // Uses the first configured booking-cancel reason, or 0 when none
                                // is configured.
                                reservation.Cancel(reasonList == null || reasonList.Count == 0 ? 0 : reasonList.FirstOrDefault().ReasonId);

                                // The local status changes only after Cancel returns; if Cancel
                                // throws, the record keeps its Book status.
                                YmsBiz.Instance.UpdateYdOrderStatus(YmsOrderInfo.YmsOrderId, YmsOrderStatus.CancenlBook);
                            }
                        }

                        //确认订单状态
                        this.ConfirmBookOrder(obj.requestId, new List<string>() { x.resv_order }, (YmsOrderStatus)x.status, "");
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("宴秘书订单[" + x.resv_order + "]" + "同步失败！", ex);
                        // Acknowledges with the exception text. If this call throws as well, the
                        // exception leaves the ForEach and the remaining orders are not processed.
                        this.ConfirmBookOrder(obj.requestId, new List<string>() { x.resv_order }, (YmsOrderStatus)x.status, ex.Message);
                    }
                });
            }
            catch (Exception ex)
            {
                LogUtil.Error("宴秘书获取订单错误,请检查宴秘书配置!", ex);
                // This check is lowercased, so "Token" also matches; a match forces a token
                // refresh on the next read.
                if (ex.Message.ToLower().Contains("token"))
                {
                    DictionaryDataBiz.Instance.SetDictionaryItemByKey("YMS_LastAccessTokenTime", DateTime.MinValue.ToString("yyyy-MM-dd HH:mm:ss"), DictionaryDataTypeEnums.APISetting);
                }
                return;
            }
        }

        #region 订单菜品处理

        /// <summary>
        /// 获取宴秘书菜品
        /// </summary>
        /// <param name="bookId"></param>
        /// <returns></returns>
        public List<OrderDishViewModel> GetYmsOrderDishList(int bookId)
        {
            // Finds the local record by the POS booking id and fetches its dishes live from the
            // remote service.
            YmsOrderInfo YmsOrderInfo = DALLALIN.RMS.Business.ThirdTakeout.YmsBiz.Instance.GetModelByBookId(bookId);
            if (YmsOrderInfo != null)
            {
                return this.GetYmsOrderDish(YmsOrderInfo.ResvOrder);
            }
            // Gives an empty list when the booking has no linked record.
            return new List<OrderDishViewModel>();
        }

        /// <summary>
        /// 保存宴秘书订单
        /// </summary>
        /// <param name="olOrderId"></param>
        /// <param name="ydModel"></param>
        /// <param name="dishList"></param>
        /// <returns></returns>
        public static int SaveBookOrder(int olOrderId, YmsOrderInfo ydModel, List<OrderDishViewModel> dishList)
        {
            // Returns the id from order.Save(), or 0 when any step throws.
            int resultValue = 0;
            try
            {
                // An empty reservation is used for a new booking; a positive olOrderId loads the
                // existing one, so its current fields are overwritten below.
                Reservation order = new Reservation();
                if (olOrderId > 0)
                {
                    order = new Reservation(olOrderId);
                }

                order.Order.Mobile = ydModel.VipPhone;
                order.Order.RealName = ydModel.VipName;
                // The first literal maps to 1, the second to 2, and anything else, including null,
                // to 0. The upload path in UploadYms maps these codes back.
                order.Order.Sex = ydModel.VipSex == "男" ? 1 : ydModel.VipSex == "女" ? 2 : 0;
                order.Order.UserRemark = ydModel.Remark;

                // ResvDate.Value throws when the date is missing; the catch below then makes the
                // method return 0.
                var businessTimespan = DALLALIN.RMS.Business.BusinessTimeSpanBiz.Instance.GetCurrentBusinessTimespan(ydModel.ResvDate.Value);
                if (businessTimespan != null)
                {
                    order.BookInfo.BusinessTimespanId = businessTimespan.BusinessTimespanId;
                }
                // The arrival time is converted with DateTime.MinValue as its fallback.
                order.Order.PeopleNum = TryConvertUtil.ToInt(ydModel.ResvNum);
                order.BookInfo.ExpectedArrivalTime = TryConvertUtil.ToDateTime(ydModel.ResvDate, DateTime.MinValue);

                // Loads the full staff list and matches the remote app user code against
                // StaffSerial; with no match the salesman is left unchanged.
                StaffInfo staffList = StaffBiz.Instance.FindStaffList().Find(x => x.StaffSerial == ydModel.AppUserCode);
                if (staffList != null && staffList.StaffId > 0)
                {
                    order.BookInfo.SalesmanId = staffList.StaffId;
                }

                // The hold time is arrival plus 720 minutes, which is 12 hours. Example: arrival
                // at 18:00 is held until 06:00 the next day.
                order.BookInfo.HoldTime = order.BookInfo.ExpectedArrivalTime.AddMinutes(720);

                // When the table code matches no local table, the reservation's existing table
                // entries are left untouched.
                DiningTableInfo tableModel = TableBiz.Instance.GetDiningTableBySerial(ydModel.TableCode);
                if (tableModel != null)
                {
                    // Removes every entry for other tables and then appends a new link row for
                    // this table, with BookTableId and OlOrderId set to 0.
                    order.EditTables.RemoveAll(x => x.DiningTableId != tableModel.DiningTableId);
                    order.EditTables.Add(new OlBookTableInfo()
                    {
                        BookTableId = 0,
                        CreatedBy = 0,
                        CreatedOn = DateTime.Now,
                        CreatedOrg = ShopConfig.Instance.ShopOrg,
                        DiningTableId = tableModel.DiningTableId,
                        OlOrderId = 0,
                        StatusCode = 1
                    });
                }

                if (order.BookAmountPayment != null)
                {
                    // Copies the payment pattern only when the reservation has a booking payment.
                    order.BookAmountInfo.PaymentPatternId = order.BookAmountPayment.PaymentPatternId;
                }

                // The chained assignment gives Deposit and PaymentMoney the same converted value.
                order.BookInfo.Deposit = order.BookAmountInfo.PaymentMoney = TryConvertUtil.ToDecimal(0, decimal.Zero);
                // Replaces the whole dish list, so any dishes already on an edited reservation are
                // replaced by the remote ones.
                order.Dishes = dishList;

                resultValue = order.Save();
            }
            catch (Exception ex)
            {
                // Logs the source model as JSON so the failed booking can be traced.
                LogUtil.Error($"保存宴秘书线上预订单失败,OlOrderId:{olOrderId},ydModel:[{ydModel.ToJSON2()}]", ex);
            }

            return resultValue;
        }

        /// <summary>
        /// 获取宴秘书菜品
        /// </summary>
        /// <param name="resvOrder"></param>
        /// <returns></returns>
        public List<OrderDishViewModel> GetYmsOrderDish(string resvOrder)
        {
            // Filled step by step, so an exception part-way through returns only the dishes added
            // before it.
            List<OrderDishViewModel> result = new List<OrderDishViewModel>();
            try
            {
                // The token and the remote order number go into the query string; order_type is
                // fixed in the URL.
                string apiResult = NetUtil.Get(string.Format(YmsService.Yms_Get_OrderDish, this.AccessToken, resvOrder));
                if (!string.IsNullOrEmpty(apiResult))
                {
                    var obj = JsonConvert.DeserializeAnonymousType(apiResult, new { error_code = 0, error_msg = "", data = new YmsBookOrderDishVModel() });
                    if (obj != null)
                    {
                        // Loads the whole local dish catalogue once per call; every match below
                        // searches this list in memory.
                        List<BusinessLogicCommon.Models.DishViewModel> baseDishes = DALLALIN.RMS.Business.DishBiz.Instance.FindDishViewList();

                        // A token complaint resets the timestamp, but processing continues with
                        // whatever data came back.
                        if (obj.error_msg.ToLower().Contains("token"))
                        {
                            DictionaryDataBiz.Instance.SetDictionaryItemByKey("YMS_LastAccessTokenTime", DateTime.MinValue.ToString("yyyy-MM-dd HH:mm:ss"), DictionaryDataTypeEnums.APISetting);
                        }

                        if (obj.data != null)
                        {
                            if (obj.data.items != null && obj.data.items.Count > 0)
                            {
                                //请求列表
                                List<RequestInfo> allRequest = DALLALIN.RMS.Business.DishPracticeBiz.Instance.FindAllRequestList();
                                //正常菜品
                                obj.data.items.ForEach(x =>
                                {
                                    // Normal items are matched by local DishSerial against the
                                    // remote item_id.
                                    var item = baseDishes.Find(d => d.Dish.DishSerial == x.item_id);

                                    var _dishUnitName = x.unit_name;
                                    var _dishNum = x.qty;

                                    var _portionsId = 0;

                                    // A temporary menu item discards the serial match and uses an
                                    // enabled temporary dish instead: one in the category whose
                                    // serial equals xlbh, or the first enabled temporary dish when
                                    // xlbh is empty.
                                    if (x.isTempMenu == 1)
                                    {
                                        if (!x.xlbh.IsNullEmpty())
                                        {
                                            item = baseDishes.Find(d => d.Dish.IsTemporary == 1 && d.DishType.DishTypeSerial == x.xlbh && d.Dish.IsEnable == 1);
                                            _portionsId = item?.Portions.FirstOrDefault()?.PortionsId ?? 0;
                                        }
                                        else
                                        {
                                            item = baseDishes.Find(d => d.Dish.IsTemporary == 1 && d.Dish.IsEnable == 1);
                                            _portionsId = item?.Portions.FirstOrDefault()?.PortionsId ?? 0;
                                        }
                                    }

                                    if (item != null)
                                    {
                                        // For every matched item, the portion is looked up by the
                                        // remote unit name; this replaces any portion picked in
                                        // the temporary branch above.
                                        _portionsId = item.Portions.Find(p => p.PortionsName == _dishUnitName)?.PortionsId ?? 0;

                                        // With no unit-name match, the first portion is used.
                                        // Example: unit "large" when only "small" and "regular"
                                        // exist falls back to "small" if it is listed first.
                                        if (_portionsId <= 0)
                                        {
                                            _portionsId = item?.Portions.FirstOrDefault()?.PortionsId ?? 0;
                                        }

                                        // OrderDish builds the order-line models from the price
                                        // model, portion and quantity.
                                        var dishModelList = BusinessService.Instance
                                            .OrderDish(item.ToDishPriceModel(), _portionsId, _dishNum);

                                        // Temporary items take their name, unit and prices from
                                        // the remote line, on the first model only. Example: price
                                        // 38 and qty 2 give 76 for both sale amounts.
                                        if (x.isTempMenu == 1)
                                        {
                                            dishModelList[0].DishName = x.item_name;
                                            if (!string.IsNullOrEmpty(x.unit_name)) dishModelList[0].DishPortions = x.unit_name;
                                            dishModelList[0].DishPriceOrg = x.price;
                                            dishModelList[0].SalePrice = x.price;
                                            dishModelList[0].DishPrice = x.price;
                                            dishModelList[0].DishOrgSaleAmount = x.price * _dishNum;
                                            dishModelList[0].DishSaleAmount = x.price * _dishNum;
                                        }

                                        if (!x.method_names.IsNullEmpty())
                                        {
                                            // Finds local requests whose names are contained in
                                            // method_names.
                                            var matchedRequests = allRequest.FindAll(z => x.method_names.Contains(z.RequestName));
                                            if (matchedRequests != null && matchedRequests.Count > 0)
                                            {
                                                foreach (var r in matchedRequests)
                                                {
                                                    // Each request's count follows the dish quantity;
                                                    // DishNumMultiple is 1 only when
                                                    // IsRequestNumWithDish is 1.
                                                    var _RequestMappingInfo = new OrderDishRequestMappingInfo()
                                                    {
                                                        RequestId = r.RequestId,
                                                        RequestName = r.RequestName,
                                                        RequestNum = _dishNum,
                                                        RequestNumOriginal = _dishNum,
                                                        RequestPrice = r.RequestPrice,
                                                        DishNumMultiple = r.IsRequestNumWithDish == 1 ? 1 : 0,
                                                    };

                                                    foreach (var dmp in dishModelList)
                                                    {
                                                        // The same mapping object is added to every model in
                                                        // the list.
                                                        dmp.DishRequestList.Add(_RequestMappingInfo);
                                                    }
                                                }
                                            }
                                        }

                                        // The remote remark becomes a free-text request with id 0,
                                        // price 0 and count 1. A new object is created for each
                                        // model.
                                        if (!string.IsNullOrEmpty(x.remark))
                                        {
                                            foreach (var dmp in dishModelList)
                                            {
                                                dmp.DishRequestList.Add(new OrderDishRequestMappingInfo()
                                                {
                                                    RequestId = 0,
                                                    RequestName = x.remark,
                                                    RequestNum = 1,
                                                    RequestNumOriginal = 1,
                                                    RequestPrice = 0
                                                });
                                            }
                                        }

                                        // Every model from OrderDish is added, not just the first
                                        // one.
                                        result.AddRange(dishModelList);
                                    }
                                    else
                                    {
                                        // Unmatched items are logged and dropped, so the returned
                                        // list can be shorter than the remote order.
                                        LogUtil.Error($"宴秘书获取菜品错误，菜品编号:{x.item_id}被删除或者不存在!");
                                    }
                                });
                            }
                            if (obj.data.pkgList != null && obj.data.pkgList.Count > 0)
                            {
                                //套餐(商品)
                                obj.data.pkgList.ForEach(x =>
                                {
                                    // Packages are matched by local DishId parsed from pkgId, not
                                    // by serial as normal items are; an id that cannot be parsed
                                    // becomes 0.
                                    int _dishId = TryConvertUtil.ToInt(x.pkgId, 0);
                                    var dish = baseDishes.Find(d => d.Dish.DishId == _dishId);
                                    if (dish != null)
                                    {
                                        // Picks the default unit first by ordering on IsDefault
                                        // descending. First throws when the dish has no units,
                                        // which ends the whole fetch through the outer catch.
                                        var portions = dish.ToDishPriceModel().Units.OrderByDescending(o => o.IsDefault).First();
                                        var dishModelList = BusinessService.Instance.OrderDish(dish.ToDishPriceModel(), portions.PortionsId, x.qty);
                                        result.AddRange(dishModelList);
                                    }
                                    else
                                    {
                                        LogUtil.Error($"宴秘书获取套餐错误，菜品ID:{x.pkgId}被删除或者不存在!");
                                    }
                                });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so callers always get a list, possibly empty.
                LogUtil.Error("获取宴秘书订单菜品error", ex);
            }

            return result;
        }

        #endregion

        #region 上传宴秘书订单数据处理

        /// <summary>
        /// 确定订单
        /// </summary>
        /// <param name="requstId"></param>
        /// <param name="resvOrders"></param>
        /// <param name="orderStatus"></param>
        /// <param name="remark"></param>
        public void ConfirmBookOrder(string requstId, List<string> resvOrders, YmsOrderStatus orderStatus, string remark)
        {
            // The token is read when the body is built, which may trigger a refresh inside
            // ConfirmBookOrder.
            var param = new
            {
                access_token = this.AccessToken,
                requestId = requstId,
                orders = new List<object>()
            };

            // Nothing is sent when the list is null or empty.
            if (resvOrders != null && resvOrders.Count > 0)
            {
                resvOrders.ForEach(x =>
                {
                    // Every listed order gets the same status and message, with msg_status fixed
                    // at 1.
                    param.orders.Add(new
                    {
                        resv_order = x,
                        status = (int)orderStatus,
                        msg_status = 1,
                        msg = remark
                    });
                });
                // Sent with PUT to the same path that the pull of orders reads with GET.
                var apiResult = NetUtil.Put(Yms_Confirm_Orders, param.ToJSON2());
                if (!string.IsNullOrEmpty(apiResult))
                {
                    // The reply is parsed but not acted on, so a rejected acknowledgement is not
                    // reported to the caller.
                    var obj = JsonConvert.DeserializeAnonymousType(apiResult, new { error_code = 0, error_msg = "" });
                }
            }
        }

        #region 创建宴秘书任务

        /// <summary>
        /// 创建宴秘书任务
        /// </summary>
        /// <param name="uploadType"></param>
        /// <param name="uploadParam"></param>
        private void CreatedUpload(YmsOrderUploadType uploadType, object uploadParam)
        {
            // Tasks raised while IsEnable is false are dropped rather than queued, including any
            // raised before the enable check first succeeds.
            if (!this.IsEnable)
            {
                return;
            }

            try
            {
                // YmsBiz stores the task; the parameterless UploadYms reads it back later through
                // GetWaitUploadList.
                YmsBiz.Instance.CreatedUpload(uploadType, uploadParam);
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the caller's operation goes on even when
                // no task is stored.
                LogUtil.Error("创建宴秘书上传任务error", ex);
            }
        }
        /// <summary>
        /// 创建换台任务
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="newTableSerial"></param>
        public void CreatedSwapTableTask(long orderId, string newTableSerial)
        {
            // The payload's property names must match the anonymous template in the SwapTable case
            // of UploadYms, because that case deserializes the stored parameter by name.
            CreatedUpload(YmsOrderUploadType.SwapTable, new
            {
                DiningOrderId = orderId,
                NewTableCode = newTableSerial
            });
        }
        /// <summary>
        /// 预订单换台任务
        /// </summary>
        /// <param name="bookId"></param>
        /// <param name="newTableSerial"></param>
        public void CreatedSwapBookTableTask(int bookId, string newTableSerial)
        {
            // Payload read by the SwapBookTable case, which finds the record by BookId.
            CreatedUpload(YmsOrderUploadType.SwapBookTable, new
            {
                BookId = bookId,
                NewTableCode = newTableSerial
            });
        }
        /// <summary>
        /// 创建结账任务
        /// </summary>
        /// <param name="consumptionId"></param>
        public void CreatedSettleTask(long consumptionId)
        {
            // Payload read by the Settlement case, which uploads every dining order under this
            // consumption.
            CreatedUpload(YmsOrderUploadType.Settlement, new
            {
                ConsumptionId = consumptionId
            });
        }
        /// <summary>
        /// 创建开台任务
        /// </summary>
        /// <param name="orderId"></param>
        public void CreatedOpenTableTask(long orderId)
        {
            // Payload read by the OpenTable case, which creates a local record when the dining
            // order has none.
            CreatedUpload(YmsOrderUploadType.OpenTable, new
            {
                DiningOrderId = orderId
            });
        }
        /// <summary>
        /// 创建撤桌任务
        /// </summary>
        /// <param name="diningOrderId"></param>
        /// <param name="tableSerial"></param>
        public void CreateCancelOpenTableTask(long diningOrderId, string tableSerial)
        {
            // TableCode is stored, but the CancelOpenTable case reads only DiningOrderId.
            CreatedUpload(YmsOrderUploadType.CancelOpenTable, new
            {
                DiningOrderId = diningOrderId,
                TableCode = tableSerial
            });
        }
        /// <summary>
        /// 创建预订单任务
        /// </summary>
        /// <param name="bookId"></param>
        public void CreatedBookTableTask(int bookId)
        {
            // Payload read by the Book case, which creates a local record for a booking made on
            // the POS side.
            CreatedUpload(YmsOrderUploadType.Book, new
            {
                BookId = bookId
            });
        }
        /// <summary>
        /// 创建取消预订单任务
        /// </summary>
        /// <param name="bookId"></param>
        public void CreatedCancelBookTableTask(int bookId)
        {
            // Payload read by the CancelBook case; it needs an existing local record.
            CreatedUpload(YmsOrderUploadType.CancelBook, new
            {
                BookId = bookId
            });
        }

        #endregion

        /// <summary>
        /// 更新预订单
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        private YmsBookOrderUploadResult UploadYms(YmsBookOrderForUpdateVModel model)
        {
            // string.Format with no arguments returns the URL unchanged.
            var _yms_ret = NetUtil.Put(string.Format(Yms_Update_Orders), model.ToJSON2());
            if (!string.IsNullOrEmpty(_yms_ret))
            {
                // The reply is mapped onto YmsBookOrderUploadResult, which holds error_code,
                // error_msg and the returned order number.
                return JsonConvert.DeserializeObject<YmsBookOrderUploadResult>(_yms_ret);
            }

            // An empty reply yields null. The callers in the parameterless UploadYms then throw
            // when they read error_code, and the task is recorded as not uploaded.
            return null;
        }

        /// <summary>
        /// YmsOrderInfo转换为UploadViewModel
        /// </summary>
        /// <param name="YmsOrderInfo"></param>
        /// <returns></returns>
        public YmsBookOrderForUpdateVModel ToUploadVModel(YmsOrderInfo YmsOrderInfo)
        {
            // A null record gives null.
            if (YmsOrderInfo != null)
            {
                var _modelConvert = new YmsBookOrderForUpdateVModel();

                // Each conversion reads AccessToken, so a stale token is refreshed here.
                _modelConvert.access_token = this.AccessToken;

                _modelConvert.app_user_code = YmsOrderInfo.AppUserCode;
                _modelConvert.app_user_name = YmsOrderInfo.AppUserName;
                _modelConvert.billPhone = "";
                // GetDateTimeString uses the current time when no creation time is stored.
                _modelConvert.created_at = GetDateTimeString(YmsOrderInfo.OrderCreateTime);
                _modelConvert.meal_type_code = YmsOrderInfo.MealTypeCode;
                _modelConvert.meal_type_name = YmsOrderInfo.MealTypeName;
                _modelConvert.order_type = YmsOrderInfo.OrderType;
                _modelConvert.remark = YmsOrderInfo.Remark;
                // Sends only the date part; an unset date goes out as "".
                _modelConvert.resv_date = !YmsOrderInfo.ResvDate.HasValue ? "" : YmsOrderInfo.ResvDate.Value.ToString("yyyy-MM-dd");
                _modelConvert.resv_num = YmsOrderInfo.ResvNum;
                // resv_order is set only when known. New POS-side records leave it unset so the
                // remote side issues a number, which the Book and OpenTable cases store.
                if (!string.IsNullOrEmpty(YmsOrderInfo.ResvOrder))
                {
                    _modelConvert.resv_order = YmsOrderInfo.ResvOrder;
                }
                // Status comes from the record, so callers set OrderStatus on it before
                // converting.
                _modelConvert.status = YmsOrderInfo.OrderStatus;
                _modelConvert.table_code = YmsOrderInfo.TableCode;
                _modelConvert.vip_name = YmsOrderInfo.VipName;
                _modelConvert.vip_phone = YmsOrderInfo.VipPhone;
                _modelConvert.vip_sex = YmsOrderInfo.VipSex;

                // Only settlement uploads carry bills; payamount is the sum of their sjje values.
                if (YmsOrderInfo.OrderStatus == (sbyte)YmsOrderStatus.Settlement)
                {
                    _modelConvert.bills = DALLALIN.RMS.Business.ThirdTakeout.YmsBiz.Instance.GetOrderBill(YmsOrderInfo.YmsOrderId);
                    _modelConvert.payamount = _modelConvert.bills.Sum(x => x.sjje);
                }

                return _modelConvert;
            }

            return null;
        }

        /// <summary>
        /// 同步订单状态
        /// </summary>
        public void UploadYms()
        {
            // Drains the pending tasks one at a time; each task's outcome is written back in the
            // finally block below.
            var list = YmsBiz.Instance.GetWaitUploadList();
            if (list != null && list.Count > 0)
            {
                list.ForEach(task =>
                {
                    // A task stays marked as failed unless a case below sets success.
                    bool taskUploadSuccess = false;
                    string taskUploadErrMsg = "";
                    try
                    {
                        // Any upload type without a case here leaves the task as failed with an
                        // empty message.
                        YmsOrderUploadType _type = (DALLALIN.RMS.DTO.YmsOrderUploadType)task.UploadType;
                        switch (_type)
                        {
                            //预订单
                            case YmsOrderUploadType.Book:
                                {
                                    // A BookId of 0 or less skips the case, and the task is
                                    // recorded as failed.
                                    var param = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(task.UploadParam, new { BookId = 0 });
                                    if (param.BookId > 0)
                                    {
                                        int olOrderId = DALLALIN.RMS.Business.ReservationBiz.Instance.GetOnlineOrderIdByBookId(param.BookId);
                                        OlOnlineOrderInfo onlineOrder = null;
                                        OlBookInfo oBInfo = null;
                                        List<OlBookTableInfo> tList = new List<OlBookTableInfo>();
                                        List<OlOnlineOrderDishInfo> dList = new List<OlOnlineOrderDishInfo>();
                                        List<OlOnlineOrderDishRequestMappingInfo> rlist = new List<OlOnlineOrderDishRequestMappingInfo>();
                                        OlBookDepositInfo bookDeposit = null;
                                        // Fills the online order, booking, tables, dishes,
                                        // requests and deposit through the ref arguments.
                                        DALLALIN.RMS.Business.ReservationBiz.Instance.GetOnlineOrderInfo(
                                            olOrderId,
                                            ref onlineOrder,
                                            ref oBInfo,
                                            ref tList,
                                            ref dList,
                                            ref rlist,
                                            ref bookDeposit
                                            );

                                        // This return leaves only the lambda for this task; the
                                        // finally block still records the failure.
                                        if (onlineOrder == null || oBInfo == null || tList == null || tList.Count <= 0) return;

                                        DiningTableInfo tableModel = TableBiz.Instance.GetDiningTableById(tList[0].DiningTableId);
                                        var businessTimespan = DALLALIN.RMS.Business.BusinessTimeSpanBiz.Instance.GetBusinessTimespan(oBInfo.BusinessTimespanId);
                                        StaffInfo staffModel = DALLALIN.RMS.Business.StaffBiz.Instance.GetStaffById(oBInfo.SalesmanId);
                                        // Looks the record up with dining order id 0 and the
                                        // online order id, as a booking not yet seated has no
                                        // dining order.
                                        YmsOrderInfo YmsOrderInfo = DALLALIN.RMS.Business.ThirdTakeout.YmsBiz.Instance.GetModelByDiningOrderId(0, olOrderId);
                                        if (YmsOrderInfo == null)
                                        {
                                            // Creates a local record for a booking made on the POS
                                            // side, in Book state with an empty remote order
                                            // number. Any sex code other than 1 maps to the second
                                            // literal.
                                            YmsOrderInfo = new YmsOrderInfo()
                                            {
                                                DiningOrderId = 0,
                                                PosBookId = oBInfo.BookId,
                                                ResvOrder = "",
                                                ResvDate = TryConvertUtil.ToDateTime(oBInfo.ExpectedArrivalTime, DateTime.MinValue),
                                                TableCode = tableModel.TableSerial,
                                                AreaCode = "",
                                                ResvNum = onlineOrder.PeopleNum,
                                                VipPhone = onlineOrder.Mobile,
                                                VipName = onlineOrder.RealName,
                                                VipSex = onlineOrder.Sex == 1 ? "男" : "女",
                                                Remark = "",
                                                IsDish = 0,
                                                OrderType = 1,
                                                PayType = 0,
                                                MealTypeCode = businessTimespan.BusinessTimespanSerial,
                                                MealTypeName = businessTimespan.Name,
                                                AppUserCode = staffModel?.StaffSerial ?? "",
                                                AppUserName = staffModel?.StaffName ?? "",
                                                Detail = "",
                                                OrderCreateTime = TryConvertUtil.ToDateTime(oBInfo.CreatedOn, DateTime.MinValue),
                                                OrderConfirmTime = null,
                                                OrderStatus = (sbyte)YmsOrderStatus.Book,
                                                StatusCode = 1
                                            };

                                            // Saved before the upload, so the record exists even
                                            // when the remote call fails.
                                            DALLALIN.RMS.Business.ThirdTakeout.YmsBiz.Instance.Save(YmsOrderInfo);
                                        }

                                        if (YmsOrderInfo == null)
                                        {
                                            return;
                                        }
                                        YmsOrderInfo.OrderStatus = (sbyte)YmsOrderStatus.Book;

                                        YmsBookOrderForUpdateVModel _modelConvert = this.ToUploadVModel(YmsOrderInfo);

                                        var _YmsBookOrderUploadResult = this.UploadYms(_modelConvert);
                                        if (_YmsBookOrderUploadResult.error_code == 0)
                                        {
                                            // Stores the order number issued by the remote side,
                                            // which later uploads send as resv_order.
                                            DALLALIN.RMS.Business.ThirdTakeout.YmsBiz.Instance.UpdateYdOrderNo(YmsOrderInfo.YmsOrderId, _YmsBookOrderUploadResult.data.orders.resv_order);
                                            DALLALIN.RMS.Business.ThirdTakeout.YmsBiz.Instance.UpdateYdOrderStatus(YmsOrderInfo.YmsOrderId, YmsOrderStatus.Book);
                                        }
                                        // success and message both come from the remote reply.
                                        taskUploadSuccess = _YmsBookOrderUploadResult.error_code == 0;
                                        taskUploadErrMsg = _YmsBookOrderUploadResult.error_msg;
                                    }
                                }
                                break;

                            //取消预订单
                            case YmsOrderUploadType.CancelBook:
                                {
                                    // Same parameter shape and lookups as the Book case.
                                    var param = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(task.UploadParam, new { BookId = 0 });
                                    if (param.BookId > 0)
                                    {
                                        int olOrderId = DALLALIN.RMS.Business.ReservationBiz.Instance.GetOnlineOrderIdByBookId(param.BookId);
                                        OlOnlineOrderInfo onlineOrder = null;
                                        OlBookInfo oBInfo = null;
                                        List<OlBookTableInfo> tList = new List<OlBookTableInfo>();
                                        List<OlOnlineOrderDishInfo> dList = new List<OlOnlineOrderDishInfo>();
                                        List<OlOnlineOrderDishRequestMappingInfo> rlist = new List<OlOnlineOrderDishRequestMappingInfo>();
                                        OlBookDepositInfo bookDeposit = null;
                                        DALLALIN.RMS.Business.ReservationBiz.Instance.GetOnlineOrderInfo(
                                            olOrderId,
                                            ref onlineOrder,
                                            ref oBInfo,
                                            ref tList,
                                            ref dList,
                                            ref rlist,
                                            ref bookDeposit
                                            );

                                        if (onlineOrder == null || oBInfo == null || tList == null || tList.Count <= 0) return;

                                        DiningTableInfo tableModel = TableBiz.Instance.GetDiningTableById(tList[0].DiningTableId);
                                        var businessTimespan = DALLALIN.RMS.Business.BusinessTimeSpanBiz.Instance.GetBusinessTimespan(oBInfo.BusinessTimespanId);
                                        StaffInfo staffModel = DALLALIN.RMS.Business.StaffBiz.Instance.GetStaffById(onlineOrder.CreatedBy);
                                        YmsOrderInfo YmsOrderInfo = DALLALIN.RMS.Business.ThirdTakeout.YmsBiz.Instance.GetModelByDiningOrderId(0, olOrderId);
                                        // Without a local record there is nothing to cancel
                                        // remotely; the task is recorded as failed.
                                        if (YmsOrderInfo == null) return;
                                        // Only the status sent upstream changes here; the stored
                                        // status is updated after a successful reply.
                                        YmsOrderInfo.OrderStatus = (sbyte)YmsOrderStatus.CancenlBook;
                                        YmsBookOrderForUpdateVModel _modelConvert = this.ToUploadVModel(YmsOrderInfo);

                                        var _YmsBookOrderUploadResult = this.UploadYms(_modelConvert);
                                        if (_YmsBookOrderUploadResult.error_code == 0)
                                        {
                                            // The stored status changes only when the remote side
                                            // accepted the cancellation.
                                            DALLALIN.RMS.Business.ThirdTakeout.YmsBiz.Instance.UpdateYdOrderStatus(YmsOrderInfo.YmsOrderId, YmsOrderStatus.CancenlBook);
                                        }
                                        taskUploadSuccess = _YmsBookOrderUploadResult.error_code == 0;
                                        taskUploadErrMsg = _YmsBookOrderUploadResult.error_msg;
                                    }
                                }
                                break;

                            //取消开台
                            case YmsOrderUploadType.CancelOpenTable:
                                {
                                    // TableCode is present in the payload but is not used below.
                                    var param = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(task.UploadParam, new { DiningOrderId = 0L, TableCode = "" });
                                    if (param.DiningOrderId > 0)
                                    {
                                        // This lookup reads the dining order by its id through
                                        // GetOrderIncludeDel.
                                        DiningOrderInfo _order_t = DALLALIN.RMS.Business.OrderBiz.Instance.GetOrderIncludeDel(param.DiningOrderId);
                                        // The record is found by dining order id or by the order's
                                        // booking id.
                                        YmsOrderInfo YmsOrderInfo = DALLALIN.RMS.Business.ThirdTakeout.YmsBiz.Instance.GetModelByDiningOrderId(_order_t.OrderId, _order_t.BookOrderId);
                                        if (YmsOrderInfo != null)
                                        {
                                            // The cancellation is sent upstream with the same
                                            // status that a cancelled booking uses.
                                            YmsOrderInfo.OrderStatus = (sbyte)YmsOrderStatus.CancenlBook;
                                            YmsBookOrderForUpdateVModel _modelConvert = this.ToUploadVModel(YmsOrderInfo);
                                            var _YmsBookOrderUploadResult = this.UploadYms(_modelConvert);
                                            // The local status is updated before the reply is
                                            // checked, so it changes even when the upload fails or
                                            // returns nothing.
                                            DALLALIN.RMS.Business.ThirdTakeout.YmsBiz.Instance.UpdateYdOrderStatus(YmsOrderInfo.YmsOrderId, YmsOrderStatus.CancenlBook);

                                            taskUploadSuccess = _YmsBookOrderUploadResult.error_code == 0;
                                            taskUploadErrMsg = _YmsBookOrderUploadResult.error_msg;
                                        }
                                    }
                                }
                                break;

                            //开台
                            case YmsOrderUploadType.OpenTable:
                                {
                                    var param = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(task.UploadParam, new { DiningOrderId = 0L });
                                    if (param.DiningOrderId > 0)
                                    {
                                        // The order, table, time slot and staff lookups must
                                        // succeed; a null here throws into the per-task catch.
                                        DiningOrderInfo _order_t = DALLALIN.RMS.Business.OrderBiz.Instance.GetOrder(param.DiningOrderId);
                                        DiningTableInfo _table = DALLALIN.RMS.Business.TableBiz.Instance.GetDiningTableById(_order_t.DiningTableId);
                                        var businessTimespan = DALLALIN.RMS.Business.BusinessTimeSpanBiz.Instance.GetBusinessTimespan(_order_t.BusinessTimespanId);
                                        StaffInfo _staff = DALLALIN.RMS.Business.StaffBiz.Instance.GetStaffById(_order_t.CreatedBy);

                                        YmsOrderInfo YmsOrderInfo = DALLALIN.RMS.Business.ThirdTakeout.YmsBiz.Instance.GetModelByDiningOrderId(_order_t.OrderId, _order_t.BookOrderId);
                                        // A table opened without a remote booking gets a new local
                                        // record dated now, with no guest details, in BookSeat
                                        // state.
                                        if (YmsOrderInfo == null)
                                        {
                                            YmsOrderInfo = new YmsOrderInfo()
                                            {
                                                DiningOrderId = param.DiningOrderId,
                                                ResvOrder = "",
                                                ResvDate = TryConvertUtil.ToDateTime(RMSDateTime.Now, DateTime.MinValue),
                                                TableCode = _table.TableSerial,
                                                AreaCode = "",
                                                ResvNum = _order_t.PeopleNum,
                                                VipPhone = "",
                                                VipName = "",
                                                VipSex = "",
                                                Remark = "",
                                                IsDish = 0,
                                                OrderType = 1,
                                                PayType = 0,
                                                MealTypeCode = businessTimespan.BusinessTimespanSerial,
                                                MealTypeName = businessTimespan.Name,
                                                AppUserCode = _staff.StaffSerial,
                                                AppUserName = _staff.StaffName,
                                                Detail = "",
                                                OrderCreateTime = TryConvertUtil.ToDateTime(_order_t.CreatedOn, DateTime.MinValue),
                                                OrderConfirmTime = null,
                                                OrderStatus = (sbyte)YmsOrderStatus.BookSeat,
                                                StatusCode = 1
                                            };

                                            DALLALIN.RMS.Business.ThirdTakeout.YmsBiz.Instance.Save(YmsOrderInfo);
                                        }

                                        if (YmsOrderInfo == null)
                                            return;

                                        // Overwrites whatever status an existing record had, so a
                                        // booked order moves to BookSeat.
                                        YmsOrderInfo.OrderStatus = (sbyte)YmsOrderStatus.BookSeat;
                                        YmsBookOrderForUpdateVModel _modelConvert = this.ToUploadVModel(YmsOrderInfo);

                                        var _YmsBookOrderUploadResult = this.UploadYms(_modelConvert);
                                        if (_YmsBookOrderUploadResult.error_code == 0)
                                        {
                                            // The null-conditional chain guards against a success
                                            // reply that carries no order number.
                                            string resvOrder = _YmsBookOrderUploadResult?.data?.orders?.resv_order;
                                            if (!string.IsNullOrEmpty(resvOrder))
                                            {
                                                DALLALIN.RMS.Business.ThirdTakeout.YmsBiz.Instance.UpdateYdOrderNo(YmsOrderInfo.YmsOrderId, resvOrder);
                                            }
                                            // The stored status changes only when the remote side
                                            // accepted the upload.
                                            DALLALIN.RMS.Business.ThirdTakeout.YmsBiz.Instance.UpdateYdOrderStatus(YmsOrderInfo.YmsOrderId, YmsOrderStatus.BookSeat);
                                        }
                                        taskUploadSuccess = _YmsBookOrderUploadResult.error_code == 0;
                                        taskUploadErrMsg = _YmsBookOrderUploadResult.error_msg;
                                    }
                                }
                                break;

                            //结账
                            case YmsOrderUploadType.Settlement:
                                {
                                    var param = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(task.UploadParam, new { ConsumptionId = 0L });
                                    if (param.ConsumptionId > 0)
                                    {
                                        // One consumption can cover several dining orders; all of
                                        // them are uploaded.
                                        List<DiningOrderInfo> _order = DALLALIN.RMS.Business.OrderBiz.Instance.FindDiningOrderByConsumptionId(param.ConsumptionId);
                                        if (_order == null || _order.Count <= 0) return;
                                        // The success flag and message are overwritten for each
                                        // linked order, so the last one processed decides the task
                                        // result. Example: first fails and second succeeds, so the
                                        // task is recorded as successful.
                                        _order.ForEach(order =>
                                        {

                                            YmsOrderInfo _YmsOrderInfo = DALLALIN.RMS.Business.ThirdTakeout.YmsBiz.Instance.GetModelByDiningOrderId(order.OrderId, order.BookOrderId);
                                            if (_YmsOrderInfo != null)
                                            {
                                                _YmsOrderInfo.OrderStatus = (sbyte)YmsOrderStatus.Settlement;
                                                YmsBookOrderForUpdateVModel _modelConvert = this.ToUploadVModel(_YmsOrderInfo);

                                                var _YmsBookOrderUploadResult = this.UploadYms(_modelConvert);
                                                // The stored status is set to Settlement whatever
                                                // the reply was.
                                                DALLALIN.RMS.Business.ThirdTakeout.YmsBiz.Instance.UpdateYdOrderStatus(_YmsOrderInfo.YmsOrderId, YmsOrderStatus.Settlement);
                                                taskUploadSuccess = _YmsBookOrderUploadResult.error_code == 0;
                                                taskUploadErrMsg = _YmsBookOrderUploadResult.error_msg;
                                            }
                                        }
                                        );
                                    }
                                }
                                break;

                            //换桌
                            case YmsOrderUploadType.SwapTable:
                                {
                                    var param = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(task.UploadParam, new { DiningOrderId = 0L, NewTableCode = "" });
                                    // Both the order id and the new table code are required, or
                                    // the task is recorded as failed.
                                    if (param.DiningOrderId > 0 && !string.IsNullOrEmpty(param.NewTableCode))
                                    {
                                        DiningOrderInfo _order = DALLALIN.RMS.Business.OrderBiz.Instance.GetOrder(param.DiningOrderId);

                                        YmsOrderInfo YmsOrderInfo = DALLALIN.RMS.Business.ThirdTakeout.YmsBiz.Instance.GetModelByDiningOrderId(_order.OrderId, _order.BookOrderId);

                                        if (YmsOrderInfo != null)
                                        {
                                            // The table code changes only in memory until the
                                            // upload succeeds.
                                            YmsOrderInfo.TableCode = param.NewTableCode;

                                            YmsBookOrderForUpdateVModel _modelConvert = this.ToUploadVModel(YmsOrderInfo);
                                            // Upstream receives SwapTable while the record's own
                                            // status stays as it was.
                                            _modelConvert.status = (sbyte)YmsOrderStatus.SwapTable;

                                            var _YmsBookOrderUploadResult = this.UploadYms(_modelConvert);
                                            if (_YmsBookOrderUploadResult.error_code == 0)
                                            {
                                                // Saved only on success, so after a failed upload
                                                // the stored table code stays the old one and a
                                                // retry can start from it.
                                                DALLALIN.RMS.Business.ThirdTakeout.YmsBiz.Instance.Save(YmsOrderInfo);
                                            }

                                            taskUploadSuccess = _YmsBookOrderUploadResult.error_code == 0;
                                            taskUploadErrMsg = _YmsBookOrderUploadResult.error_msg;
                                        }
                                    }
                                }
                                break;
                            // Same as SwapTable, but for a booking not yet seated, which is found
                            // by its POS booking id.
                            case YmsOrderUploadType.SwapBookTable:
                                {
                                    var param = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(task.UploadParam, new { BookId = 0, NewTableCode = "" });
                                    if (param.BookId > 0 && !string.IsNullOrEmpty(param.NewTableCode))
                                    {
                                        YmsOrderInfo YmsOrderInfo = DALLALIN.RMS.Business.ThirdTakeout.YmsBiz.Instance.GetModelByBookId(param.BookId);

                                        if (YmsOrderInfo != null)
                                        {
                                            YmsOrderInfo.TableCode = param.NewTableCode;
                                            YmsBookOrderForUpdateVModel _modelConvert = this.ToUploadVModel(YmsOrderInfo);
                                            // The status is forced to SwapTable only in the upload
                                            // model; the stored status stays as it was.
                                            _modelConvert.status = (sbyte)YmsOrderStatus.SwapTable;
                                            var _YmsBookOrderUploadResult = this.UploadYms(_modelConvert);
                                            if (_YmsBookOrderUploadResult.error_code == 0)
                                            {
                                                // Saved only on success, like the SwapTable case.
                                                DALLALIN.RMS.Business.ThirdTakeout.YmsBiz.Instance.Save(YmsOrderInfo);
                                            }
                                            taskUploadSuccess = _YmsBookOrderUploadResult.error_code == 0;
                                            taskUploadErrMsg = _YmsBookOrderUploadResult.error_msg;
                                        }
                                    }
                                }
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception text is not kept; the task is recorded with whatever
                        // message was set before the failure.
                        LogUtil.Error("上传宴秘书数据error", ex);
                    }
                    finally
                    {
                        // Runs for every task, including early returns and exceptions, and records
                        // whether it succeeded along with the last message.
                        DALLALIN.RMS.Business.ThirdTakeout.YmsBiz.Instance.UpdateYdUploadStatus(task.YmsOrderUploadId, taskUploadSuccess, taskUploadErrMsg);
                    }
                });
            }
        }

        /// <summary>
        /// 获取时间字符串
        /// </summary>
        /// <param name="datetime"></param>
        /// <returns></returns>
        private string GetDateTimeString(DateTime? datetime)
        {
            // A missing value is replaced by the current time, so the created time is never sent
            // empty.
            if (!datetime.HasValue)
            {
                return RMSDateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
            // Uses the same format as the stored token timestamp.
            return datetime?.ToString("yyyy-MM-dd HH:mm:ss");
        }
        /// <summary>
        /// 获取日期字符串
        /// </summary>
        /// <param name="datetime"></param>
        /// <returns></returns>
        private string GetDateString(DateTime? datetime)
        {
            // A missing value is replaced by today's date.
            if (!datetime.HasValue)
            {
                return RMSDateTime.Now.ToString("yyyy-MM-dd");
            }
            return datetime?.ToString("yyyy-MM-dd");
        }

        #endregion
    }
}
