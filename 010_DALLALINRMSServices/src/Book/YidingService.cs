/*
 * Keeps table reservations in step with a remote booking API over HTTP, in both directions.
 * Inbound, SyncYidingBookOrder pulls pending remote orders with a cached access token. It records
 * each one through YidingBiz and builds or edits a local Reservation with SaveBookOrder, adding
 * dishes from GetYidingOrderDish. It also turns seated bookings into dining orders, cancels
 * bookings, and answers each order through ConfirmBookOrder. Outbound, the public Created*Task
 * methods queue upload tasks while IsEnable is set, and the parameterless UploadYiding drains that
 * queue, building payloads with ToUploadVModel. The single instance holds the shared state: the
 * enabled flag, the lazily loaded settings, and the token with its last fetch time.
 */
using Evt.Framework.Common;
using log4net;
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.ROM;
using DALLALIN.RMS.Business.ThirdTakeout;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.ViewModels.ThirdTakeout.Yiding;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Print;
using System;
using System.Collections.Generic;
using System.Linq;
using Timer = System.Threading.Timer;
using DALLALIN.RMS.Business.Infrastructure;

namespace DALLALIN.RMS.Services.Book
{
    /// <summary>
    /// Has only a private constructor, so Instance is the only way to reach the token, the settings
    /// and the upload queue.
    /// </summary>
    public class YidingService
    {
        private static YidingService _instance;

        /// <summary>
        /// The instance is created on the first read, and that same read sets IsEnable from the
        /// shop info's IsOpenYiding. If the shop query throws, the instance is still stored with
        /// IsEnable left false. Later reads find _instance non-null and never query again, so the
        /// flag stays false until something assigns IsEnable.
        /// </summary>
        public static YidingService Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new YidingService();
                    try
                    {
                        var shopInfoResult = ROMShopProxy.Instance.GetShopInfo(true, 15);
                        _instance.IsEnable = shopInfoResult.IsOpenYiding;
                        LogUtil.Info("易订模块开启状态:" + _instance.IsEnable.ToString());
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("检查门店易订开通状态error", ex);
                    }
                }
                return _instance;
            }
        }


        //正式域名：https://open.zhidianfan.com/yidingopen

        #region URL

        const string Yd_Get_AccessToken = "https://open.zhidianfan.com/yidingopen/auth/token?appid={0}&secret={1}";
        /// <summary>
        /// Placeholder {0} takes the access token as a query parameter.
        /// </summary>
        const string Yd_Get_Orders = "https://open.zhidianfan.com/yidingopen/resv/orders?access_token={0}";
        /// <summary>
        /// Takes the token as {0} and the remote order number as {1}, with order_type fixed in the
        /// URL.
        /// </summary>
        const string Yd_Get_OrderDish = "https://open.zhidianfan.com/yidingopen/resv/hh_dishes/V2?access_token={0}&resv_order={1}&order_type=1";
        /// <summary>
        /// This URL and Yd_Update_Orders have no placeholders. ConfirmBookOrder and ToUploadVModel
        /// send the token inside the PUT body instead.
        /// </summary>
        const string Yd_Confirm_Orders = "https://open.zhidianfan.com/yidingopen/resv/orders";
        const string Yd_Update_Orders = "https://open.zhidianfan.com/yidingopen/resv/hh_orders";
        #endregion

        /// <summary>
        /// Stays null until a fetch returns non-empty JSON that deserializes, and YidingSetting
        /// reads it from then on.
        /// </summary>
        private DALLALIN.RMS.DTO.DataModel.ViewModels.ThirdTakeout.Yiding.YidingSettingVModel _yidingSetting;
        /// <summary>
        /// Callers never get null. On failure they get a blank settings object, whose empty AppId
        /// and Secret make AccessToken return an empty string, which turns off syncing.
        /// </summary>
        private DALLALIN.RMS.DTO.DataModel.ViewModels.ThirdTakeout.Yiding.YidingSettingVModel YidingSetting
        {
            get
            {
                if (_yidingSetting != null)
                {
                    return _yidingSetting;
                }

                // The settings are cached only once a fetch returns them. If the fetch or parse
                // fails, an empty settings object is returned and the next read tries again.
                try
                {
                    // An empty string from the proxy leaves the field null, which has the same
                    // effect as a failed fetch.
                    var settingJson = DALLALIN.RMS.Business.ROM.ROMYdBookProxy.Instance.GetYidingSetting();
                    if (!string.IsNullOrEmpty(settingJson))
                    {
                        _yidingSetting = JsonConvert.DeserializeObject<DALLALIN.RMS.DTO.DataModel.ViewModels.ThirdTakeout.Yiding.YidingSettingVModel>(settingJson);
                    }

                }
                catch (Exception ex)
                {
                    LogUtil.Error("易订获取配置错误,请检查易订配置!", ex);
                }
                // The fallback object is newly created on every failing read, so nothing set on it
                // is kept.
                return _yidingSetting ?? new DTO.DataModel.ViewModels.ThirdTakeout.Yiding.YidingSettingVModel();

            }
        }


        /// <summary>
        /// An empty token and a MinValue timestamp mean the first AccessToken read always attempts
        /// a fetch, because now minus MinValue is far above 12 hours.
        /// </summary>
        private string _accessToken = "";
        private DateTime _lastAccessTokenTime = DateTime.MinValue;

        /// <summary>
        /// In this class only CreatedUpload reads the flag. SyncYidingBookOrder and the
        /// parameterless UploadYiding run whatever it holds.
        /// </summary>
        public bool IsEnable { get; set; }
        /// <summary>
        /// Returns the cached token for up to 12 hours after the last successful fetch and makes no
        /// network call in that time. Example: after a fetch at 08:00, a read at 19:59 returns the
        /// cache and a read at 20:01 (12.02 hours) fetches again. A failed fetch or an empty token
        /// leaves _lastAccessTokenTime unchanged, so every later read retries the HTTP call.
        /// </summary>
        public string AccessToken
        {
            get
            {
                if ((DateTime.Now - _lastAccessTokenTime).TotalHours > 12)
                {
                    string appId = YidingSetting.AppId;
                    string secret = YidingSetting.Secret;
                    // Missing credentials return an empty token without touching the cache.
                    // Callers treat an empty token as "not configured".
                    if (string.IsNullOrEmpty(appId) || string.IsNullOrEmpty(secret))
                    {
                        return "";
                    }
                    try
                    {
                        var result = NetUtil.Get(string.Format(Yd_Get_AccessToken, appId, secret));
                        if (!string.IsNullOrEmpty(result))
                        {
                            // A response whose data is absent makes the next lines throw. The
                            // catch below then clears the token.
                            var model = JsonConvert.DeserializeAnonymousType(result, new { error_code = 0, error_msg = "", data = new { access_token = "", expire_time = "" } });
                            if (model != null)
                            {
                                _accessToken = model.data.access_token;
                                // The timestamp moves only when a real token arrives, so a
                                // response with an empty token keeps the refresh pending.
                                if (!string.IsNullOrEmpty(_accessToken))
                                {
                                    _lastAccessTokenTime = DateTime.Now;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("易订获取AccessToken错误,appid:" + appId + ",请检查易订配置!", ex);
                        // Clearing the token makes callers such as SyncYidingBookOrder stop early,
                        // and the unchanged timestamp makes the next read try again.
                        _accessToken = "";
                    }
                }

                return _accessToken;
            }
        }
        private YidingService()
        {

        }

        /// <summary>
        /// The outer try covers the fetch and parse of the batch. Each order has its own try, so
        /// one failing order sends a rejection for that order alone and the loop moves on.
        /// ConfirmBookOrder has no try of its own. If it throws from inside the per-order catch,
        /// that reaches the outer catch and ends the rest of the batch.
        /// </summary>
        public void SyncYidingBookOrder()
        {
            try
            {
                // With no token there is no HTTP call at all, so an unconfigured shop does nothing
                // here.
                if (string.IsNullOrEmpty(AccessToken))
                {
                    return;
                }
                var result = NetUtil.Get(string.Format(Yd_Get_Orders, AccessToken));
                if (!string.IsNullOrEmpty(result))
                {
                    // The batch's requestId is echoed back in every ConfirmBookOrder call made for
                    // this batch.
                    var obj = JsonConvert.DeserializeAnonymousType(result, new { error_code = 0, error_msg = "", requestId = "", data = new List<YidingBookOrderVModel>() });
                    if (obj != null && obj.data.Count > 0)
                    {
                        LogUtil.Debug("易订接收订单:【" + JsonConvert.SerializeObject(obj.data) + "】");
                        obj.data.ForEach(x =>
                        {
                            try
                            {
                                // The table is looked up only for the log line. An unknown
                                // table_code logs an empty table name and does not stop
                                // processing.
                                var table = TableBiz.Instance.GetDiningTableBySerial(x.table_code);
                                LogUtil.Debug($"开始处理【易订】订单，单号:[{x.resv_order}],状态:[{((DALLALIN.RMS.DTO.YmsOrderStatus)x.status).ToString()}],桌台:[{table?.TableName}],预订人:[{x.vip_name}],预订手机:[{x.vip_phone}],预订时间:[{x.resv_date} {x.dest_time}]");
                                // New orders and changed orders go through the same
                                // save-and-confirm path. A change edits the reservation already
                                // linked to the order.
                                if (x.status == (int)YidingOrderStatus.Unconfirmed || x.status == (int)YidingOrderStatus.Change)  //待确认 & 变更订单 
                                {
                                    // An unconfirmed order more than 3 minutes past its creation
                                    // time gets a rejection sent, and processing of that order
                                    // stops there.
                                    if (x.status == (int)YidingOrderStatus.Unconfirmed && (RMSDateTime.Now - TryConvertUtil.ToDateTime(x.created_at)).TotalMinutes > 3)
                                    {
                                        // A return inside the ForEach lambda skips only the
                                        // current order, not the batch.
                                        ConfirmBookOrder(obj.requestId, new List<string>() { x.resv_order }, false);
                                        return;
                                    }
                                    var odModel = YidingBiz.Instance.GetModelByResvOrder(x.resv_order);
                                    // Change is stored as Unconfirmed so the local record looks
                                    // like a pending booking. The cancel branch below cancels the
                                    // local reservation only when the stored status is
                                    // Unconfirmed.
                                    var yidingModel = x.ToYidingOrderDataModel();
                                    if (yidingModel.OrderStatus == (sbyte)YidingOrderStatus.Change)
                                    {
                                        yidingModel.OrderStatus = (sbyte)YidingOrderStatus.Unconfirmed;
                                    }
                                    // Detail keeps the whole remote order as JSON alongside the
                                    // mapped fields.
                                    yidingModel.Detail = CommonUtil.ToJSON2(x);
                                    YidingBiz.Instance.Save(yidingModel);
                                    //菜品
                                    var dishList = new List<OrderDishViewModel>();
                                    if (x.is_dish == 1)
                                    {
                                        // Dishes are fetched only when is_dish is 1. Otherwise the
                                        // reservation is saved with an empty dish list.
                                        dishList = GetYidingOrderDish(x.resv_order);
                                    }
                                    //保存预订订单
                                    int olOrderId =
                                    SaveBookOrder(YidingBiz.Instance.GetOnlineIdByBookId(yidingModel.PosBookId), yidingModel, dishList);
                                    // SaveBookOrder returns 0 on any failure, so only a positive
                                    // id is linked back to the mapping record.
                                    if (olOrderId > 0)
                                    {
                                        YidingBiz.Instance.UpdateYdOrderBookId(yidingModel.YidingOrderId, olOrderId);
                                    }

                                    //确认预订单
                                    ConfirmBookOrder(obj.requestId, new List<string>() { yidingModel.ResvOrder }, olOrderId > 0);
                                }
                                else if (x.status == (int)YidingOrderStatus.BookSeat)
                                {
                                    // Seating needs a mapping record from an earlier new-order
                                    // pass.
                                    var model = YidingBiz.Instance.GetModelByResvOrder(x.resv_order);
                                    if (model == null)
                                    {
                                        LogUtil.Error($"易订订单{x.resv_order}还未生成预订单，无法入座");
                                        // Throwing sends this order to the per-order catch, which
                                        // replies with a rejection.
                                        throw new MessageException($"易订订单{x.resv_order}还未生成预订单，无法入座");
                                    }
                                    else
                                    {
                                        var bookOrderId = YidingBiz.Instance.GetOnlineIdByBookId(model.PosBookId);
                                        // When no online order is linked, or BookToOrder returns
                                        // nothing, no reply at all is sent for this seating.
                                        if (bookOrderId > 0)
                                        {
                                            Reservation bookOrder = new Reservation();
                                            bookOrder = new Reservation(bookOrderId);
                                            // Every table on the booking is passed, so the seating
                                            // covers all booked tables at once.
                                            var bookTableIds = bookOrder.Tables.Select(z => z.DiningTableId).ToList();
                                            var orders = bookOrder.BookToOrder(bookTableIds);
                                            if (orders != null && orders.Count > 0)
                                            {
                                                // Only the first created dining order is stored on
                                                // the mapping record, even when several tables
                                                // produce several orders.
                                                YidingBiz.Instance.UpdateYdDiningOrderId(model.YidingOrderId, orders[0].OrderId);
                                                ConfirmBookOrder(obj.requestId, new List<string> { x.resv_order }, true);
                                            }
                                        }
                                    }

                                }
                                else if (x.status == (int)YidingOrderStatus.CancenlBook)
                                {
                                    // An unknown order number sends no reply.
                                    var model = YidingBiz.Instance.GetModelByResvOrder(x.resv_order);
                                    if (model != null)
                                    {
                                        // The local reservation is cancelled only if one was
                                        // created (PosBookId > 0) and the stored status is still
                                        // Unconfirmed. Seated or already cancelled records are
                                        // left alone.
                                        if (model.PosBookId > 0 && model.OrderStatus == (sbyte)YidingOrderStatus.Unconfirmed)
                                        {
                                            var bookModel = new Reservation(YidingBiz.Instance.GetOnlineIdByBookId(model.PosBookId));
                                            var reasonList = ReasonBiz.Instance.FindReasonList(ReasonType.BookCancel);
                                            // The first BookCancel reason is used as the cancel
                                            // reason, or 0 when the shop has none set up.
                                            bookModel.Cancel(reasonList == null || reasonList.Count == 0 ? 0 : reasonList.FirstOrDefault().ReasonId);

                                            YidingBiz.Instance.UpdateYdOrderStatus(model.YidingOrderId, YidingOrderStatus.CancenlBook);
                                        }
                                        // The cancellation is confirmed whether or not a local
                                        // cancel happened, as long as a mapping record exists.
                                        ConfirmBookOrder(obj.requestId, new List<string>() { x.resv_order }, true);
                                    }

                                }

                            }
                            catch (Exception ex)
                            {
                                LogUtil.Error($"易订订单同步error,resvNo:" + x.resv_order, ex);
                                // Any exception while handling one order answers it with a
                                // rejection.
                                ConfirmBookOrder(obj.requestId, new List<string>() { x.resv_order }, false);

                            }
                        });

                    }
                }

            }
            catch (Exception ex)
            {
                LogUtil.Error("易订获取订单错误,请检查易订配置!", ex);
            }
        }

        /// <summary>
        /// 保存预订单
        /// </summary>
        /// <returns></returns>
        public static int SaveBookOrder(int olOrderId, YidingOrderInfo ydModel, List<DTO.OrderDishViewModel> dishList)
        {
            int result = 0;
            try
            {
                var reservation = new Reservation();
                if (olOrderId > 0)
                {
                    reservation = new Reservation(olOrderId);
                }
                reservation.Order.Mobile = ydModel.VipPhone;
                reservation.Order.RealName = ydModel.VipName;
                // The first literal gives 1, the second gives 2, and any other value gives 0.
                reservation.Order.Sex = ydModel.VipSex == "男" ? 1 : ydModel.VipSex == "女" ? 2 : 0;
                reservation.Order.UserRemark = ydModel.Remark;
                // ResvDate.Value throws when ResvDate is null, and the catch turns that into a 0
                // result. When no business timespan matches, the reservation keeps its current
                // timespan id.
                var ts = BusinessTimeSpanBiz.Instance.GetCurrentBusinessTimespan(ydModel.ResvDate.Value);
                if (ts != null)
                {
                    reservation.BookInfo.BusinessTimespanId = ts.BusinessTimespanId;
                }
                reservation.Order.PeopleNum = ydModel.ResvNum.ToInt();
                reservation.BookInfo.ExpectedArrivalTime = ydModel.ResvDate.ToDateTime();

                // The salesman is the first staff member whose serial equals AppUserCode. With no
                // match, SalesmanId keeps its loaded or default value.
                var staff = StaffBiz.Instance.FindStaffList().Find(x => x.StaffSerial == ydModel.AppUserCode);
                if (staff != null && staff.StaffId > 0)
                {
                    reservation.BookInfo.SalesmanId = staff.StaffId;
                }


                // The table is held 720 minutes (12 hours) past arrival. Example: an 18:30 arrival
                // is held until 06:30 the next day.
                reservation.BookInfo.HoldTime = reservation.BookInfo.ExpectedArrivalTime.AddMinutes(720);
                //桌台
                var tableModel = TableBiz.Instance.GetDiningTableBySerial(ydModel.TableCode);
                // When the table code matches no local table, the reservation's table list is left
                // as it was.
                if (tableModel != null)
                {
                    // Every table other than the target is dropped before the target row is added,
                    // so a table change moves the booking to the new table.
                    reservation.EditTables.RemoveAll(
                        x => !(x.DiningTableId == tableModel.DiningTableId));
                    reservation.EditTables.Add(new DTO.OlBookTableInfo()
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
                // The deposit payment pattern is copied only when the reservation has one.
                if (reservation.BookAmountPayment != null)
                {
                    reservation.BookAmountInfo.PaymentPatternId =
                 reservation.BookAmountPayment.PaymentPatternId;
                }
                // The chained assignment gives Deposit and PaymentMoney the same value, converted
                // from 0M.
                reservation.BookInfo.Deposit =
            reservation.BookAmountInfo.PaymentMoney = 0M.TryConvert();

                // The dish list replaces whatever dishes an edited reservation had.
                reservation.Dishes = dishList;
                result = reservation.Save();

            }
            catch (Exception ex)
            {
                LogUtil.Error(string.Format("保存易订线上预订单失败,OlOrderId:{0},ydModel:[{1}]", olOrderId, ydModel.ToJSON2()), ex);
            }
            return result;
        }

        /// <summary>
        /// Maps the remote order's dishes onto local dish rows through BusinessService.OrderDish.
        /// It returns an empty list when the call fails or nothing matches. An exception partway
        /// through returns whatever was added before it, because the catch returns the same list.
        /// </summary>
        public List<DTO.OrderDishViewModel> GetYidingOrderDish(string resvOrder)
        {
            var result = new List<DTO.OrderDishViewModel>();
            try
            {
                var res = NetUtil.Get(string.Format(Yd_Get_OrderDish, AccessToken, resvOrder));
                if (!string.IsNullOrEmpty(res))
                {
                    var model = JsonConvert.DeserializeAnonymousType(res, new
                    {
                        error_code = 0,
                        error_msg = "",
                        data = new YidingBookOrderDishVModel()
                    });
                    if (model != null)
                    {
                        // The full local dish list is loaded once and searched by both loops
                        // below.
                        var baseDishes = DishBiz.Instance.FindDishViewList();
                        if (model.data.items != null && model.data.items.Count > 0)
                        {
                            model.data.items.ForEach(x =>
                            {
                                string _dishSerial = x.item_id;
                                string _unitName = x.unit_name;
                                // Single dishes are matched by local DishSerial equal to the
                                // remote item_id.
                                var baseDish = baseDishes.Find(d => d.Dish.DishSerial == _dishSerial);
                                if (baseDish != null)
                                {
                                    // The portion is matched by name against unit_name. With no
                                    // match the id is 0, and OrderDish gets 0.
                                    int _portionId = baseDish.Portions.Find(p => p.PortionsName == _unitName)?.PortionsId ?? 0;
                                    // AddRange is used because OrderDish returns a list of rows
                                    // for each call.
                                    result.AddRange(BusinessService.Instance.OrderDish(baseDish.ToDishPriceModel(), _portionId, x.qty));
                                }
                                else
                                {
                                    LogUtil.Error("易订获取菜品错误，菜品编号:" + x.item_id + "被删除或者不存在!");
                                }
                            });
                        }

                        if (model.data.pkgList != null && model.data.pkgList.Count > 0)
                        {
                            model.data.pkgList.ForEach(x =>
                            {
                                int _dishId = x.pkgId.TryConvert();
                                // Packages are matched by DishId against pkgId, not by serial. A
                                // pkgId that does not convert is compared as whatever TryConvert
                                // returns.
                                var baseDish = baseDishes.Find(d => d.Dish.DishId == _dishId);
                                if (baseDish != null)
                                {
                                    // Sorting IsDefault descending puts a default unit first, so
                                    // First takes it when there is one. A dish with no units
                                    // throws here, and the outer catch returns the rows gathered
                                    // so far.
                                    var units = baseDish.ToDishPriceModel().Units.OrderByDescending(o => o.IsDefault).First();
                                    var dishList = BusinessService.Instance.OrderDish(baseDish.ToDishPriceModel(), units.PortionsId, x.qty);
                                    result.AddRange(dishList);
                                }
                                else
                                {
                                    LogUtil.Error("易订获取套餐错误，菜品ID:" + x.pkgId + "被删除或者不存在!");
                                }

                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("获取易订订单菜品error", ex);
            }
            return result;
        }

        /// <summary>
        /// Sends one PUT that holds every listed order with the same status, 1 to confirm or 8 to
        /// reject, along with the batch requestId and the current token. A null or empty list sends
        /// nothing. There is no try here, so a failing PUT or unparsable response throws to the
        /// caller.
        /// </summary>
        public void ConfirmBookOrder(string requstId, List<string> resvOrders, bool bookStatus)
        {
            var param = new
            {
                access_token = AccessToken,
                requestId = requstId,
                orders = new List<object>()
            };

            if (resvOrders != null && resvOrders.Count > 0)
            {
                resvOrders.ForEach(x =>
                {
                    param.orders.Add(new
                    {
                        resv_order = x,
                        status = bookStatus ? 1 : 8,//1确认 8拒绝
                        confirmType = 1,//预约确认方式 1 餐厅确认 2系统确认
                        reason = ""
                    });
                });
                // Reading AccessToken while building the body may itself trigger a token refresh.
                var res = NetUtil.Put(Yd_Confirm_Orders, param.ToJSON2());
                if (!string.IsNullOrEmpty(res))
                {
                    var result = JsonConvert.DeserializeAnonymousType(res, new { error_code = 0, error_msg = "" });
                    if (result != null)
                    {
                        var errorCode = result.error_code;
                    }
                }
            }

        }

        /// <summary>
        /// Does nothing while IsEnable is false. Otherwise YidingBiz stores a task that the
        /// parameterless UploadYiding later picks up. Exceptions are logged and swallowed, so the
        /// POS action that queued the task is never interrupted.
        /// </summary>
        private void CreatedUpload(YidingOrderUploadType uploadType, object uploadParam)
        {
            if (!IsEnable)
            {
                return;
            }
            try
            {
                DALLALIN.RMS.Business.ThirdTakeout.YidingBiz.Instance.CreatedUpload(uploadType, uploadParam);
            }
            catch (Exception ex)
            {
                LogUtil.Error("创建易订上传任务error", ex);

            }
        }
        /// <summary>
        /// The anonymous property names are the contract with UploadYiding, which deserializes the
        /// stored parameter with the same names per type. Renaming one here makes that case read a
        /// default and skip the task.
        /// </summary>
        public void CreatedSwapTableTask(long orderId, string newTableSerial)
        {
            CreatedUpload(YidingOrderUploadType.SwapTable, new { DiningOrderId = orderId, NewTableCode = newTableSerial });
        }
        /// <summary>
        /// Booked-table swaps use an int BookId, while dining-table swaps use a long DiningOrderId.
        /// </summary>
        public void CreatedSwapBookTableTask(int bookId, string newTableSerial)
        {
            CreatedUpload(YidingOrderUploadType.SwapBookTable, new { BookId = bookId, NewTableCode = newTableSerial });
        }
        /// <summary>
        /// Settlement is keyed by consumption, so one task may cover several dining orders.
        /// </summary>
        public void CreatedSettleTask(long consumptionId)
        {
            CreatedUpload(YidingOrderUploadType.Settlement, new { ConsumptionId = consumptionId });

        }
        public void CreatedOpenTableTask(long orderId)
        {
            CreatedUpload(YidingOrderUploadType.OpenTable, new { DiningOrderId = orderId });

        }
        public void CreatedBookTableTask(int bookId)
        {
            CreatedUpload(YidingOrderUploadType.Book, new { BookId = bookId });

        }
        public void CreatedCancelBookTableTask(int bookId)
        {
            CreatedUpload(YidingOrderUploadType.CancelBook, new { BookId = bookId });

        }
        /// <summary>
        /// Returns null when the PUT response is empty. A body that does not parse as
        /// YidingBookOrderUploadResult throws to the caller.
        /// </summary>
        private YidingBookOrderUploadResult UploadYiding(YidingBookOrderForUpdateVModel model)
        {

            // The format string has no placeholders, so this returns the constant unchanged.
            var url = string.Format(Yd_Update_Orders);
            var result = NetUtil.Put(url, model.ToJSON2());
            if (!string.IsNullOrEmpty(result))
            {
                return JsonConvert.DeserializeObject<YidingBookOrderUploadResult>(result);
            }


            return null;

        }
        /// <summary>
        /// Copies a stored mapping record into the upload payload and returns null for null input.
        /// created_at falls back to the current time through GetDateTimeString, and resv_date
        /// becomes an empty string when it has no value.
        /// </summary>
        public YidingBookOrderForUpdateVModel ToUploadVModel(YidingOrderInfo yidingOrderInfo)
        {
            if (yidingOrderInfo != null)
            {
                var param = new YidingBookOrderForUpdateVModel()
                {
                    access_token = AccessToken,
                    app_user_code = yidingOrderInfo.AppUserCode,
                    app_user_name = yidingOrderInfo.AppUserName,
                    billPhone = "",
                    created_at = GetDateTimeString(yidingOrderInfo.OrderCreateTime),
                    meal_type_code = yidingOrderInfo.MealTypeCode,
                    meal_type_name = yidingOrderInfo.MealTypeName,
                    order_type = yidingOrderInfo.OrderType,
                    remark = yidingOrderInfo.Remark,
                    resv_date = !yidingOrderInfo.ResvDate.HasValue ? "" : yidingOrderInfo.ResvDate.Value.ToString("yyyy-MM-dd"),
                    resv_num = yidingOrderInfo.ResvNum,

                    status = yidingOrderInfo.OrderStatus,
                    table_code = yidingOrderInfo.TableCode,
                    vip_name = yidingOrderInfo.VipName,
                    vip_phone = yidingOrderInfo.VipPhone,
                    vip_sex = yidingOrderInfo.VipSex,
                };
                // resv_order is set only when known. A booking created locally goes up without
                // one, and the Book case stores the number the response returns.
                if (!string.IsNullOrEmpty(yidingOrderInfo.ResvOrder))
                {
                    param.resv_order = yidingOrderInfo.ResvOrder;
                }
                // Only settlement uploads carry bills. payamount is the sum of their sjje values.
                // Example: bills of 120.5 and 30 give 150.5. Which amount the bills hold depends
                // on the SettleAmountType setting.
                if (yidingOrderInfo.OrderStatus == (sbyte)YidingOrderStatus.Settlement)
                {
                    param.bills = YidingBiz.Instance.GetOrderBill(yidingOrderInfo.YidingOrderId, YidingSetting.SettleAmountType);
                    param.payamount = param.bills.Sum(x=>x.sjje);
                }
                return param;
            }
            return null;
        }
        /// <summary>
        /// Drains the tasks that YidingBiz reports as waiting. Each task starts as failed with an
        /// empty message. The finally block records that outcome, so a task that returns early,
        /// hits an unknown type or throws is stored as failed.
        /// </summary>
        public void UploadYiding()
        {
            var yidingUploadList = YidingBiz.Instance.GetWaitUploadList();
            if (yidingUploadList != null && yidingUploadList.Count > 0)
            {
                yidingUploadList.ForEach(task =>
                {
                    bool taskUploadSuccess = false;
                    string taskUploadErrMsg = "";
                    try
                    {
                        // An upload type value with no case below falls through the switch and is
                        // recorded as failed.
                        YidingOrderUploadType uploadType = (YidingOrderUploadType)task.UploadType;

                        switch (uploadType)
                        {
                            case YidingOrderUploadType.Book:
                                {
                                    // A parameter without BookId deserializes to 0, which skips
                                    // the work and leaves the task failed.
                                    var _param = JsonConvert.DeserializeAnonymousType(task.UploadParam, new { BookId = 0 });
                                    if (_param.BookId > 0)
                                    {
                                        var olOrderId = ReservationBiz.Instance.GetOnlineOrderIdByBookId(_param.BookId);
                                        OlOnlineOrderInfo olOrderModel = null;
                                        OlBookInfo olBookModel = null;
                                        List<OlBookTableInfo> olBookTableModels = new List<OlBookTableInfo>();
                                        List<OlOnlineOrderDishInfo> olOnlineOrderDishModels = new List<OlOnlineOrderDishInfo>();
                                        List<OlOnlineOrderDishRequestMappingInfo> olOnlineOrderDishRequestMappingModels = new List<OlOnlineOrderDishRequestMappingInfo>();
                                        OlBookDepositInfo olBookDepositModel = null;
                                        // GetOnlineOrderInfo fills the ref variables. The booking
                                        // needs an order, a book record and at least one table
                                        // before anything is uploaded.
                                        ReservationBiz.Instance.GetOnlineOrderInfo(olOrderId, ref olOrderModel, ref olBookModel,
                                            ref olBookTableModels, ref olOnlineOrderDishModels, ref olOnlineOrderDishRequestMappingModels,
                                            ref olBookDepositModel);
                                        if (olOrderModel == null || olBookModel == null || olBookTableModels == null || olBookTableModels.Count <= 0)
                                        {
                                            return;
                                        }
                                        // Only the first booked table is reported to the remote
                                        // side.
                                        var bookTable = TableBiz.Instance.GetDiningTableById(olBookTableModels[0].DiningTableId);
                                        var ts = BusinessTimeSpanBiz.Instance.GetBusinessTimespan(olBookModel.BusinessTimespanId);
                                        var optStaff = StaffBiz.Instance.GetStaffById(olBookModel.SalesmanId);
                                        // Looks for an existing mapping record by online order id,
                                        // passing 0 for the dining order. When none exists, one is
                                        // built from the local booking.
                                        var model = YidingBiz.Instance.GetModelByDiningOrderId(0, olOrderId);
                                        if (model == null)
                                        {
                                            var yidingModel = new YidingOrderInfo();
                                            yidingModel.DiningOrderId = 0;
                                            yidingModel.PosBookId = olBookModel.BookId;
                                            yidingModel.ResvOrder = "";
                                            yidingModel.ResvDate = olBookModel.ExpectedArrivalTime.ToDateTime();
                                            yidingModel.TableCode = bookTable.TableSerial;
                                            yidingModel.AreaCode = "";
                                            yidingModel.ResvNum = olOrderModel.PeopleNum;
                                            yidingModel.VipPhone = olOrderModel.Mobile;
                                            yidingModel.VipName = olOrderModel.RealName;
                                            // Sex 1 gives the first literal, and any other value,
                                            // including 0, gives the second.
                                            yidingModel.VipSex = olOrderModel.Sex == 1 ? "男" : "女";
                                            yidingModel.Remark = "";
                                            yidingModel.IsDish = 0;
                                            yidingModel.OrderType = (sbyte)YidingOrderType.NormalOrder;
                                            yidingModel.PayType = (sbyte)YidingPayType.NoPay;
                                            yidingModel.MealTypeCode = ts.BusinessTimespanSerial;
                                            yidingModel.MealTypeName = ts.Name;
                                            yidingModel.AppUserCode = optStaff?.StaffSerial ?? "";
                                            yidingModel.AppUserName = optStaff?.StaffName ?? "";
                                            yidingModel.Detail = "";
                                            yidingModel.OrderCreateTime =
                                               olBookModel.CreatedOn.ToDateTime();
                                            yidingModel.OrderConfirmTime = null;
                                            yidingModel.OrderStatus = (sbyte)YidingOrderStatus.Unconfirmed;
                                            yidingModel.StatusCode = 1;

                                            YidingBiz.Instance.Save(yidingModel);
                                            model = yidingModel;

                                        }
                                        if (model == null)
                                        {
                                            return;
                                        }
                                        //上传易订
                                        model.OrderStatus = (sbyte)YidingOrderStatus.Unconfirmed;
                                        var upModel = ToUploadVModel(model);
                                        var res = UploadYiding(upModel);
                                        // On success the remote order number from the response is
                                        // saved, so later cancel and swap tasks can refer to it.
                                        if (res.error_code == 0)
                                        {
                                            YidingBiz.Instance.UpdateYdOrderNo(model.YidingOrderId, res.data.orders.resv_order);
                                            YidingBiz.Instance.UpdateYdOrderStatus(model.YidingOrderId, YidingOrderStatus.Unconfirmed);
                                        }
                                        // The task's success follows error_code, and error_msg is
                                        // stored for the task either way.
                                        taskUploadSuccess = res.error_code == 0;
                                        taskUploadErrMsg = res.error_msg;
                                    }
                                }
                                break;
                            // A cancel is uploaded only when a mapping record exists. Without one
                            // the task is recorded as failed, and the local status changes only
                            // after a successful reply.
                            case YidingOrderUploadType.CancelBook:
                                {
                                    var _param = JsonConvert.DeserializeAnonymousType(task.UploadParam, new { BookId = 0 });
                                    if (_param.BookId > 0)
                                    {
                                        var olOrderId = ReservationBiz.Instance.GetOnlineOrderIdByBookId(_param.BookId);
                                        OlOnlineOrderInfo olOrderModel = null;
                                        OlBookInfo olBookModel = null;
                                        List<OlBookTableInfo> olBookTableModels = new List<OlBookTableInfo>();
                                        List<OlOnlineOrderDishInfo> olOnlineOrderDishModels = new List<OlOnlineOrderDishInfo>();
                                        List<OlOnlineOrderDishRequestMappingInfo> olOnlineOrderDishRequestMappingModels = new List<OlOnlineOrderDishRequestMappingInfo>();
                                        OlBookDepositInfo olBookDepositModel = null;
                                        ReservationBiz.Instance.GetOnlineOrderInfo(olOrderId, ref olOrderModel, ref olBookModel,
                                            ref olBookTableModels, ref olOnlineOrderDishModels, ref olOnlineOrderDishRequestMappingModels,
                                            ref olBookDepositModel);
                                        if (olOrderModel == null || olBookModel == null || olBookTableModels == null || olBookTableModels.Count <= 0)
                                        {
                                            return;
                                        }
                                        var bookTable = TableBiz.Instance.GetDiningTableById(olBookTableModels[0].DiningTableId);
                                        var ts = BusinessTimeSpanBiz.Instance.GetBusinessTimespan(olBookModel.BusinessTimespanId);
                                        var optStaff = StaffBiz.Instance.GetStaffById(olOrderModel.CreatedBy);

                                        var model = YidingBiz.Instance.GetModelByDiningOrderId(0, olOrderId);
                                        if (model != null)
                                        {
                                            model.OrderStatus = (sbyte)YidingOrderStatus.CancenlBook;
                                            var upModel = ToUploadVModel(model);
                                            var res = UploadYiding(upModel);
                                            if (res.error_code == 0)
                                            {
                                                YidingBiz.Instance.UpdateYdOrderStatus(model.YidingOrderId, YidingOrderStatus.CancenlBook);
                                            }
                                            taskUploadSuccess = res.error_code == 0;
                                            taskUploadErrMsg = res.error_msg;
                                        }
                                    }
                                }
                                break;
                            // Opening a table links to any mapping record found by the dining
                            // order or its booking. A walk-in without one gets a new record with
                            // empty guest fields, the current time as ResvDate, and BookSeat
                            // status.
                            case YidingOrderUploadType.OpenTable://开台
                                {
                                    var _param = JsonConvert.DeserializeAnonymousType(task.UploadParam, new { DiningOrderId = 0L });
                                    if (_param.DiningOrderId > 0)
                                    {
                                        var master = OrderBiz.Instance.GetOrder(_param.DiningOrderId);
                                        var table = TableBiz.Instance.GetDiningTableById(master.DiningTableId);
                                        var ts = BusinessTimeSpanBiz.Instance.GetBusinessTimespan(master.BusinessTimespanId);
                                        var optStaff = StaffBiz.Instance.GetStaffById(master.CreatedBy);
                                        var model = YidingBiz.Instance.GetModelByDiningOrderId(master.OrderId, master.BookOrderId);
                                        if (model == null)
                                        {
                                            model = new YidingOrderInfo();
                                            model.DiningOrderId = _param.DiningOrderId;
                                            model.ResvOrder = "";
                                            model.ResvDate = RMSDateTime.Now.ToDateTime();
                                            model.TableCode = table.TableSerial;
                                            model.AreaCode = "";
                                            model.ResvNum = master.PeopleNum;
                                            model.VipPhone = "";
                                            model.VipName = "";
                                            model.VipSex = "";
                                            model.Remark = "";
                                            model.IsDish = 0;
                                            model.OrderType = (sbyte)YidingOrderType.NormalOrder;
                                            model.PayType = (sbyte)YidingPayType.NoPay;
                                            model.MealTypeCode = ts.BusinessTimespanSerial;
                                            model.MealTypeName = ts.Name;
                                            model.AppUserCode = optStaff.StaffSerial;
                                            model.AppUserName = optStaff.StaffName;
                                            model.Detail = "";
                                            model.OrderCreateTime =
                                                master.CreatedOn.ToDateTime();
                                            model.OrderConfirmTime = null;
                                            model.OrderStatus = (sbyte)YidingOrderStatus.BookSeat;
                                            model.StatusCode = 1;

                                            YidingBiz.Instance.Save(model);

                                        }
                                        if (model == null)
                                        {
                                            return;
                                        }
                                        //上传易订
                                        model.OrderStatus = (sbyte)YidingOrderStatus.BookSeat;
                                        var upModel = ToUploadVModel(model);
                                        var res = UploadYiding(upModel);
                                        if (res.error_code == 0)
                                        {
                                            YidingBiz.Instance.UpdateYdOrderNo(model.YidingOrderId, res.data.orders.resv_order);
                                            YidingBiz.Instance.UpdateYdOrderStatus(model.YidingOrderId, YidingOrderStatus.BookSeat);
                                        }
                                        taskUploadSuccess = res.error_code == 0;
                                        taskUploadErrMsg = res.error_msg;
                                    }

                                }
                                break;
                            // Every dining order under the consumption that has a mapping record
                            // is uploaded as Settlement. The local status is set to Settlement
                            // before the response is checked.
                            case YidingOrderUploadType.Settlement://结账
                                {
                                    var _param = JsonConvert.DeserializeAnonymousType(task.UploadParam, new { ConsumptionId = 0L });
                                    if (_param.ConsumptionId > 0)
                                    {
                                        var orderList = OrderBiz.Instance.FindDiningOrderByConsumptionId(_param.ConsumptionId);
                                        if (orderList == null || orderList.Count <= 0)
                                        {
                                            return;
                                        }
                                        orderList.ForEach(order =>
                                        {
                                            var model = YidingBiz.Instance.GetModelByDiningOrderId(order.OrderId, order.BookOrderId);
                                            if (model != null)
                                            {
                                                model.OrderStatus = (sbyte)YidingOrderStatus.Settlement;
                                                var upModel = ToUploadVModel(model);
                                                var res = UploadYiding(upModel);
                                                YidingBiz.Instance.UpdateYdOrderStatus(model.YidingOrderId, YidingOrderStatus.Settlement);
                                                // The task result is taken from the last order
                                                // uploaded. Example: with two orders where the first
                                                // fails and the second succeeds, the task is
                                                // recorded as successful.
                                                taskUploadSuccess = res.error_code == 0;
                                                taskUploadErrMsg = res.error_msg;
                                            }
                                        });



                                    }
                                }
                                break;
                            // The new table code goes on the record, and only the payload's status
                            // is changed to SwapTable, so the stored OrderStatus is kept. The
                            // record is saved only after a successful reply, so on failure the
                            // stored table code stays the old one.
                            case YidingOrderUploadType.SwapTable://换台
                                {
                                    var _param = JsonConvert.DeserializeAnonymousType(task.UploadParam, new { DiningOrderId = 0L, NewTableCode = "" });
                                    if (_param.DiningOrderId > 0 && !string.IsNullOrEmpty(_param.NewTableCode))
                                    {
                                        var master = OrderBiz.Instance.GetOrder(_param.DiningOrderId);

                                        var model = YidingBiz.Instance.GetModelByDiningOrderId(master.OrderId, master.BookOrderId);
                                        if (model != null)
                                        {
                                            model.TableCode = _param.NewTableCode;
                                            var upModel = ToUploadVModel(model);
                                            upModel.status = (int)YidingOrderStatus.SwapTable;
                                            var res = UploadYiding(upModel);
                                            if (res.error_code == 0)
                                            {
                                                YidingBiz.Instance.Save(model);
                                            }
                                            taskUploadSuccess = res.error_code == 0;
                                            taskUploadErrMsg = res.error_msg;
                                        }

                                    }
                                }
                                break;

                            // Same as the dining-table swap, but the mapping record is found by
                            // booking id.
                            case YidingOrderUploadType.SwapBookTable://换预订台
                                {
                                    var _param = JsonConvert.DeserializeAnonymousType(task.UploadParam, new { BookId = 0, NewTableCode = "" });
                                    if (_param.BookId > 0 && !string.IsNullOrEmpty(_param.NewTableCode))
                                    {
                                        var model = YidingBiz.Instance.GetModelByBookId(_param.BookId);
                                        if (model != null)
                                        {
                                            model.TableCode = _param.NewTableCode;
                                            var upModel = ToUploadVModel(model);
                                            upModel.status = (int)YidingOrderStatus.SwapTable;
                                            var res = UploadYiding(upModel);
                                            if (res.error_code == 0)
                                            {
                                                YidingBiz.Instance.Save(model);
                                            }
                                            taskUploadSuccess = res.error_code == 0;
                                            taskUploadErrMsg = res.error_msg;
                                        }

                                    }
                                }
                                break;


                        }


                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("上传易订数据error", ex);
                    }
                    finally
                    {
                        // Runs for every task, including early returns inside the lambda and
                        // caught exceptions, so each task gets a recorded result.
                        YidingBiz.Instance.UpdateYdUploadStatus(task.YidingOrderUploadId, taskUploadSuccess, taskUploadErrMsg);
                    }


                });
            }
        }
        /// <summary>
        /// A null value is replaced by the current RMS time, so the result is never empty. The
        /// format is a 24-hour time with seconds.
        /// </summary>
        private string GetDateTimeString(DateTime? datetime)
        {
            if (!datetime.HasValue)
            {
                return RMSDateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
            return datetime?.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// Same rule as GetDateTimeString, but with the date only.
        /// </summary>
        private string GetDateString(DateTime? datetime)
        {
            if (!datetime.HasValue)
            {
                return RMSDateTime.Now.ToString("yyyy-MM-dd");
            }
            return datetime?.ToString("yyyy-MM-dd");
        }

    }
}
