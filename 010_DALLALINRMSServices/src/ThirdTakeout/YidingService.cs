/*
 * Synchronises table reservations between a remote booking service's open API and the POS.
 * Settings are read once from ROMYdBookProxy and cached, and an access token obtained with their
 * AppId and Secret is cached and refetched after 12 hours; every request below reads AccessToken.
 * SyncBookOrder pulls the order list, stores each order, fetches its dishes through
 * GetYidingOrderDish, writes a POS Reservation through SaveBookOrder and reports acceptance or
 * rejection through ConfirmBookOrder. Orders in status 4 cancel their linked reservation.
 * SyncTakeSeatOrder pushes orders from GetTakeSeatOrderList back with status 2 and updates the
 * local status when the reply has error_code 0.
 */
using JHFPay;
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.ROM;
using DALLALIN.RMS.Business.ThirdTakeout;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.ViewModels.ThirdTakeout.Yiding;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace DALLALIN.RMS.Services.ThirdTakeout
{
    public static class YidingService
    {
        #region 获取AppID和密钥
        /// <summary>
        /// 获取易订访问接口Token路径
        /// </summary>
        private const string Yd_Get_AccessToken = "https://open.zhidianfan.com/yidingopen/auth/token?appid={0}&secret={1}";

        /// <summary>
        /// Shared by every request; SyncBookOrder stops when it is empty.
        /// </summary>
        private static string _accessToken = "";//易订访问token
        /// <summary>
        /// 易订配置
        /// </summary>
        private static YidingSettingVModel _yidingSetting = null;
        /// <summary>
        /// Lazily loaded: once _yidingSetting is non-null it is returned without asking the proxy
        /// again, so later changes to the stored settings are not picked up by this process.
        /// </summary>
        private static YidingSettingVModel YidingSetting
        {
            get
            {
                if (_yidingSetting != null)
                {
                    return _yidingSetting;
                }
                try
                {
                    // Assigned before the proxy call, so an empty or failing load still leaves an
                    // empty model cached; AppId and Secret then stay empty and AccessToken returns
                    // empty.
                    _yidingSetting = new YidingSettingVModel();
                    string jsonStr = ROMYdBookProxy.Instance.GetYidingSetting();
                    if (!string.IsNullOrEmpty(jsonStr))
                    {
                        _yidingSetting = JsonConvert.DeserializeObject<YidingSettingVModel>(jsonStr);
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error("易订获取配置错误,请检查易订配置!", ex);
                }
                return _yidingSetting;
            }
        }
        /// <summary>
        /// Time of the last fetch attempt; MinValue makes the first AccessToken read fetch at once.
        /// </summary>
        private static DateTime _lastAccessTokenTime = DateTime.MinValue;
        /// <summary>
        /// 易订访问AccessToken
        /// </summary>
        public static string AccessToken
        {
            // Refetches only when more than 12 hours have passed since the last attempt. With a
            // fetch at 08:00, a read at 19:00 (11 h) returns the cached token and a read at 20:30
            // (12.5 h) fetches again.
            get
            {
                //根据要求的过期时间是24小时,为减轻服务器压力，当前取12小时则重新获取
                if ((DateTime.Now - _lastAccessTokenTime).TotalHours > 12)
                {
                    //从系统设置中获取易订AppID和密钥
                    string AppId = YidingSetting.AppId;
                    string Secret = YidingSetting.Secret;
                    // Missing credentials return empty without moving the timestamp, so each later
                    // read checks the settings again.
                    if (string.IsNullOrEmpty(AppId) || string.IsNullOrEmpty(Secret))
                    {
                        return "";
                    }
                    try
                    {
                        //获取易订AccessToken的地址
                        string url = string.Format(Yd_Get_AccessToken, AppId, Secret);
                        //请求接口获取返回值json字符串
                        string rtnJson = NetUtil.Get(url);
                        // An empty reply keeps the previous token for another 12 hours, because
                        // the timestamp below still advances.
                        if (!string.IsNullOrEmpty(rtnJson))
                        {
                            //反序列化成.NET已知对象
                            var objRtn = JsonConvert.DeserializeAnonymousType(rtnJson, new { error_code = 0, error_msg = "", data = new { expires_in = "", access_token = "" } });
                            if (objRtn != null)
                            {
                                // Only data.access_token is kept from the reply.
                                _accessToken = objRtn.data.access_token;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error($"易订获取AccessToken错误,appid:{AppId},请检查易订配置!", ex);
                        // After a failed fetch the token stays empty until the next 12-hour
                        // window, since the timestamp is still updated below.
                        _accessToken = "";
                    }
                    //不管执行成功与成功，过了12小时后都得重新获取
                    _lastAccessTokenTime = DateTime.Now;
                }
                return _accessToken;
            }
        }


        #endregion

        #region 获取易订订单
        //获取订单列表[orders]
        private const string Yd_Get_Orders = "https://open.zhidianfan.com/yidingopen/resv/orders?access_token={0}";
        /// <summary>
        /// 同步易订订单，并添加到POS
        /// </summary>
        public static void SyncBookOrder()
        {
            try
            {
                // Without a token nothing can be fetched or confirmed, so the whole sync is
                // skipped.
                if (string.IsNullOrEmpty(AccessToken))
                {
                    return;
                }
                //获取易订订单的地址
                string url = string.Format(Yd_Get_Orders, AccessToken);
                //请求接口获取返回值json字符串
                string rtnJson = NetUtil.Get(url);
                if (!string.IsNullOrEmpty(rtnJson))
                {
                    //反序列化成.NET已知对象
                    var objRtn = JsonConvert.DeserializeAnonymousType(rtnJson, new
                    {
                        error_code = 0,
                        error_msg = "",
                        requestId = "",
                        data = new List<YidingBookOrderVModel>()
                    });
                    // Each order runs inside its own try, so an error on one order is logged with
                    // its number and the remaining orders are still processed.
                    if (objRtn != null && objRtn.data.Count > 0)
                    {
                        objRtn.data.ForEach(x =>
                        {
                            try
                            {
                                //“已确认”且预订时间距创单时间在6小时内
                                if (x.status == 1 || x.status == 6)
                                {
                                    // Only status 1 is age-checked against the current time. An
                                    // order created more than 6 hours before this sync is rejected
                                    // and not saved: created at 08:00 and synced at 14:30 gives
                                    // 6.5 h, so it is rejected, while a sync at 13:00 gives 5 h
                                    // and the order is saved.
                                    if (x.status == 1)
                                    {
                                        if ((DateTime.Now - TryConvertUtil.ToDateTime(x.created_at)).TotalHours > 6d)
                                        {
                                            //拒绝该预订
                                            ConfirmBookOrder(objRtn.requestId, new List<string>() { x.resv_order }, false);
                                            // This leaves only the current order's lambda; ForEach
                                            // continues with the next order.
                                            return;
                                        }
                                    }
                                    //保存易订订单
                                    YidingBiz.Instance.GetModel(x.resv_order);
                                    YidingOrderInfo ydModel = x.ToYidingOrderDataModel();
                                    ydModel.Detail = CommonUtil.ToJSON2(x);
                                    // Saved before the POS reservation is written, so the local
                                    // record exists even when SaveBookOrder fails and the order is
                                    // then rejected.
                                    YidingBiz.Instance.Save(ydModel);
                                    //获取易订订单菜品信息
                                    List<OrderDishViewModel> dishList = new List<OrderDishViewModel>();
                                    // Dishes are fetched only when is_dish is 1; otherwise the
                                    // reservation is saved with an empty dish list.
                                    if (x.is_dish == 1)
                                    {
                                        dishList = GetYidingOrderDish(x.resv_order);
                                    }
                                    //保存时传如参数
                                    int _rtnValue = SaveBookOrder(YidingBiz.Instance.GetOnlineIdByBookId(ydModel.PosBookId), ydModel, dishList);
                                    // A positive value from SaveBookOrder is stored back as the
                                    // order's book id and the order is confirmed; zero or less
                                    // sends a rejection instead.
                                    if (_rtnValue > 0)
                                    {
                                        //更新易订订单预订ID
                                        YidingBiz.Instance.UpdateYdOrderBookId(ydModel.YidingOrderId, _rtnValue);
                                    }
                                    //确认预订
                                    ConfirmBookOrder(objRtn.requestId, new List<string>() { ydModel.ResvOrder }, _rtnValue > 0);
                                }

                                //取消状态
                                if (x.status == 4)
                                {
                                    //获取预订信息
                                    YidingOrderInfo yidingModel = YidingBiz.Instance.GetModel(x.resv_order);
                                    // Cancellation only affects orders already linked to a POS
                                    // reservation (PosBookId > 0) whose local OrderStatus is 1.
                                    // The status then becomes 4, so a later sync of the same
                                    // cancelled order leaves it alone and sends no second
                                    // confirmation.
                                    if (yidingModel != null && yidingModel.PosBookId > 0 && yidingModel.OrderStatus == 1)
                                    {
                                        Reservation model = new Reservation(YidingBiz.Instance.GetOnlineIdByBookId(yidingModel.PosBookId));
                                        // The cancel reason is looked up by its text among
                                        // book-cancel reasons.
                                        model.Cancel(ReasonBiz.Instance.GetReasonByText("客人取消", ReasonType.BookCancel).ReasonId);
                                        //更新易订订单状态
                                        YidingBiz.Instance.UpdateYdOrderStatus(yidingModel.YidingOrderId, 4);
                                        ConfirmBookOrder(objRtn.requestId, new List<string>() { x.resv_order }, true);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                LogUtil.Error("易订订单同步error,resvNo:"+x.resv_order, ex);
                            }
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures of the token read, the list request or its parsing; errors on
                // single orders are caught inside the loop.
                LogUtil.Error("易订获取订单错误,请检查易订配置!", ex);
            }
        }
        /// <summary>
        /// 保存易订预订订单
        /// </summary>
        /// <param name="olOrderId">线上订单ID</param>
        /// <param name="ydModel">易订订单</param>
        /// <param name="dishList">易订点菜</param>
        /// <returns></returns>
        public static int SaveBookOrder(int olOrderId, YidingOrderInfo ydModel, List<OrderDishViewModel> dishList)
        {
            // Starts from an empty reservation; a positive olOrderId loads the existing one
            // instead, so a resynced order overwrites its fields.
            Reservation _mlModel = new Reservation();
            if (olOrderId > 0)
            {
                _mlModel = new Reservation(olOrderId);
            }
            _mlModel.Order.Mobile = ydModel.VipPhone;
            _mlModel.Order.RealName = ydModel.VipName;
            // The sex text maps to 1 for 男, 2 for 女 and 0 for anything else, including null.
            _mlModel.Order.Sex = (ydModel.VipSex == "男" ? 1 : ydModel.VipSex == "女" ? 2 : 0);
            _mlModel.Order.UserRemark = ydModel.Remark;
            // ResvDate.Value throws when the date is missing, which the per-order catch in
            // SyncBookOrder logs. With no matching time span, the span id is left unchanged.
            BusinessTimespanInfo timeModel = BusinessTimeSpanBiz.Instance.GetCurrentBusinessTimespan(ydModel.ResvDate.Value);
            if (timeModel != null)
            {
                _mlModel.BookInfo.BusinessTimespanId = timeModel.BusinessTimespanId;
            }
            _mlModel.Order.PeopleNum = TryConvertUtil.ToInt(ydModel.ResvNum);
            _mlModel.BookInfo.ExpectedArrivalTime = TryConvertUtil.ToDateTime(ydModel.ResvDate);
            // The table is held 60 minutes past the expected arrival, so an 18:00 arrival is held
            // until 19:00.
            _mlModel.BookInfo.HoldTime = _mlModel.BookInfo.ExpectedArrivalTime.AddMinutes(60);
            // TableCode is matched against the table serial; with no match the table list is left
            // as it was.
            DiningTableInfo tableModel = TableBiz.Instance.GetDiningTableBySerial(ydModel.TableCode);
            if (tableModel != null)
            {
                // Other tables are dropped before the matched table is added, so the reservation
                // sits on the table named by the order.
                _mlModel.EditTables.RemoveAll(x => x.DiningTableId != tableModel.DiningTableId);
                _mlModel.EditTables.Add(new OlBookTableInfo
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
            // When a deposit payment already exists, its payment pattern is copied before the
            // amounts are zeroed below.
            if (_mlModel.BookAmountPayment != null)
            {
                _mlModel.BookAmountInfo.PaymentPatternId = _mlModel.BookAmountPayment.PaymentPatternId;
            }
            // Deposit and paid amount are always written as 0.
            _mlModel.BookInfo.Deposit = _mlModel.BookAmountInfo.PaymentMoney = TryConvertUtil.ToDecimal(0);
            // Replaces any dishes the reservation already had.
            _mlModel.Dishes = dishList;
            // SyncBookOrder treats a positive return as the saved book id and anything else as
            // failure.
            return _mlModel.Save();
        }

        #endregion

        #region 获取易订预订订单菜品
        /// <summary>
        /// 获取订单的易订菜品列表[hh_dishes],中包含了套餐和普通点菜菜品
        /// </summary>
        private const string Yd_Get_OrderDish = "https://open.zhidianfan.com/yidingopen/resv/hh_dishes/V2?access_token={0}&resv_order={1}&order_type=1";//{0}:access_token;{1}:订单编号
        /// <summary>
        /// 获取易订订单的菜品列表
        /// </summary>
        /// <param name="resvOrder">易订订单编号</param>
        public static List<OrderDishViewModel> GetYidingOrderDish(string resvOrder)
        {
            // The result is never null: on an error the dishes collected before the failure are
            // returned.
            List<OrderDishViewModel> dishList = new List<OrderDishViewModel>();
            try
            {
                //获取易订订单菜品的地址
                string url = string.Format(Yd_Get_OrderDish, AccessToken, resvOrder);
                //请求接口获取返回值json字符串
                string rtnJson = NetUtil.Get(url);
                if (!string.IsNullOrEmpty(rtnJson))
                {
                    //反序列化成.NET已知对象
                    var objRtn = JsonConvert.DeserializeAnonymousType(rtnJson, new { error_code = 0, error_msg = "", data = new YidingBookOrderDishVModel() });
                    if (objRtn != null)
                    {
                        // The dish catalogue is loaded once per call and searched in memory for
                        // every line.
                        List<DishViewModel> baseDishes = DishBiz.Instance.FindDishViewList();
                        if (objRtn.data.items != null && objRtn.data.items.Count > 0)
                        {
                            objRtn.data.items.ForEach(x =>
                            {
                                string _dishSerial = x.item_id;
                                string _unitName = x.unit_name;
                                // Plain items match DishSerial against item_id; unknown dishes are
                                // logged and skipped instead of failing the order.
                                DishViewModel baseDish = baseDishes.Find(d => d.Dish.DishSerial == _dishSerial);
                                if (baseDish == null)
                                {
                                    LogUtil.Error($"易订获取菜品错误，菜品编号:{x.item_id}被删除或者不存在!");
                                    return;
                                }
                                // The portion is picked by unit name; when none matches, 0 is
                                // passed to OrderDish.
                                int _portionsId = baseDish.Portions.Find(p => p.PortionsName == _unitName)?.PortionsId ?? 0;
                                // OrderDish returns a list, which is appended as a whole.
                                dishList.AddRange(BusinessService.Instance.OrderDish(baseDish.ToDishPriceModel(), _portionsId, x.qty, 0));
                            });
                        }

                        if (objRtn.data.pkgList != null && objRtn.data.pkgList.Count > 0)
                        {
                            objRtn.data.pkgList.ForEach(x =>
                            {
                                // Packages match by numeric DishId parsed from pkgId, with 0 as
                                // the fallback, not by serial as plain items do.
                                int _dishId = TryConvertUtil.ToInt(x.pkgId, 0);
                                DishViewModel baseDish = baseDishes.Find(d => d.Dish.DishId == _dishId);
                                if (baseDish == null)
                                {
                                    LogUtil.Error($"易订获取套餐错误，菜品ID:{x.pkgId}被删除或者不存在!");
                                    return;
                                }
                                // Sorting by IsDefault descending puts a default unit first; with
                                // no default, the first unit in list order is used. An empty Units
                                // list makes First throw, which ends both loops and returns what
                                // was collected so far.
                                DishUnitModel dishDefaultPortions = baseDish.ToDishPriceModel().Units.OrderByDescending(o => o.IsDefault).First();
                                List<OrderDishViewModel> rtn = BusinessService.Instance.OrderDish(baseDish.ToDishPriceModel(), dishDefaultPortions.PortionsId, x.qty, 0);
                                dishList.AddRange(rtn);
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged and the partial list still goes back, so the reservation is
                // saved without the missing dishes.
                LogUtil.Error("获取易订订单菜品error", ex);
            }
            return dishList;
        }

        #endregion

        #region 订单已到店通知[orders/change]
        /// <summary>
        /// 订单已到店接口
        /// </summary>
        private const string Yd_Update_Orders = "https://open.zhidianfan.com/yidingopen/resv/hh_orders";
        /// <summary>
        /// 用于将待入座订单推送到易订
        /// </summary>
        public static void SyncTakeSeatOrder()
        {
            // A null or empty list ends the call without any requests.
            var orderList = YidingBiz.Instance.GetTakeSeatOrderList();
            if (orderList == null || orderList.Count <= 0)
            {
                return;
            }
            orderList.ForEach(order =>
            {
                try
                {
                    YidingBookOrderForUpdateVModel paramModel = new YidingBookOrderForUpdateVModel();
                    // Read for every order, but the cached token means a fetch happens only after
                    // the 12-hour window has passed.
                    paramModel.access_token = AccessToken;
                    paramModel.app_user_code = order.AppUserCode;//小程序用户code
                    paramModel.app_user_name = order.AppUserName; //小程序用户名称
                    paramModel.billPhone = "";//账单联系方式
                    paramModel.created_at = order.OrderCreateTime.ToString();//创建订单时间，易订云系统订单创建时间，格式yyyy-MM-dd HH:mm:ss
                    paramModel.meal_type_code = order.MealTypeCode;//就餐时段编号
                    paramModel.meal_type_name = order.MealTypeName;//就餐时段名称
                    paramModel.order_type = (int)order.OrderType;//订单类型
                    paramModel.payamount = 0;//订金
                    paramModel.remark = order.Remark;//顾客备注（就餐要求等）
                    paramModel.resv_date = order.ResvDate.ToString();//就餐日期，格式yyyy-MM-dd
                    paramModel.resv_num = order.ResvNum;//就餐人数
                    paramModel.resv_order = order.ResvOrder;//易订云系统订单编号
                    paramModel.status = 2;//预订单状态，1已预约/2已到店/3未到店/4已取消
                    paramModel.table_code = order.TableCode;//桌台编号
                    paramModel.vip_name = order.VipName;//顾客姓名
                    paramModel.vip_phone = order.VipPhone;//手机号
                    paramModel.vip_sex = order.VipSex;//顾客性别
                    //订单已到店接口的地址
                    string url = string.Format(Yd_Update_Orders);
                    //请求接口获取返回值json字符串
                    string rtnJson = NetUtil.Put(url, CommonUtil.ToJSON2(paramModel));
                    // The local status becomes 2 only on a reply with error_code 0; an empty or
                    // failed reply leaves it unchanged.
                    if (!string.IsNullOrEmpty(rtnJson))
                    {
                        //反序列化成.NET已知对象
                        var objRtn = JsonConvert.DeserializeAnonymousType(rtnJson, new { error_code = 0, error_msg = "" });
                        if (objRtn != null && objRtn.error_code == 0)
                        {
                            YidingBiz.Instance.UpdateYdOrderStatus(order.YidingOrderId, 2);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // One order's failure is logged with its number and does not stop the rest.
                    LogUtil.Error("订单入座通知易订error,resvNo:"+order.ResvOrder, ex);
                }
            });
        }
        #endregion

        #region 确认预订[orders]
        /// <summary>
        /// 确认预定接口
        /// </summary>
        private const string Yd_Confirm_Orders = "https://open.zhidianfan.com/yidingopen/resv/orders";
        /// <summary>
        /// 是确认预订接口
        /// </summary>
        /// <param name="requstId">请求编号(确认预订时的编号)</param>
        /// <param name="resvOrders">订单编号列表</param>
        /// <param name="bookStatus">确认状态:True确认预约;False拒绝预约</param>
        public static void ConfirmBookOrder(string requstId, List<string> resvOrders, bool bookStatus)
        {
            // Here the token travels in the body rather than the query string. requestId carries
            // the id from the order list reply in SyncBookOrder.
            var paramModel = new { access_token = AccessToken, requestId = requstId, orders = new List<object>() };
            // A null or empty list sends nothing.
            if (resvOrders != null && resvOrders.Count > 0)
            {
                resvOrders.ForEach(x =>
                {
                    // Each order gets status 1 when confirming and 8 when rejecting; all orders in
                    // one call share the same decision.
                    paramModel.orders.Add(new { resv_order = x, status = bookStatus ? 1 : 8, resv_type = 1, msg = "" });
                });
                //请求接口获取返回值json字符串
                string rtnJson = NetUtil.Put(Yd_Confirm_Orders, CommonUtil.ToJSON2(paramModel));
                if (!string.IsNullOrEmpty(rtnJson))
                {
                    //反序列化成.NET已知对象
                    JsonConvert.DeserializeAnonymousType(rtnJson, new { error_code = 0, error_msg = "" });
                }
            }
        }

        #endregion
    }
}
