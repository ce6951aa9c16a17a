/*
 * Checks a user's permission and money limits for a batch of dish returns, toggles the take-out
 * flag on a dish in the in-memory order (keeping package parents and children consistent), and
 * renumbers snack orders whose serial number belongs to a day other than their business date. It
 * also runs one round of polling the WeChat service. Each kind of polled message is handed to a
 * separate importer, and the handled results are reported back together with compressed
 * consumption data for the affected orders. Automatic seating of reservations is one of these
 * importers, and it turns a downloaded booking into a dining order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.Services
{
    public partial class BusinessService : BaseService
    {
        #region 退菜

        /// <summary>
        /// 检查批量操作退菜的权限
        /// </summary>
        /// <param name="allReturnDishes"></param>
        /// <param name="author"></param>
        /// <returns></returns>
        public CheckUserRightResultDTO CheckBatchReturnDishAmount(List<OrderDishViewModel> allReturnDishes, int author)
        {
            // The result starts as allowed, so an empty batch or a non-positive author passes
            // without any lookups.
            CheckUserRightResultDTO result = new CheckUserRightResultDTO();
            result.flag = true;
            result.Message = string.Empty;
            if (allReturnDishes == null || allReturnDishes.Count == 0 || author <= 0)
            {
                return result;
            }

            decimal needTotalMoney = 0.00M;
            decimal usedMoney = 0.00M;
            // One limit record is used for every order in the batch. A limit of -1 or lower turns
            // that check off.
            RolePermissionLimitInfo rolelimit = RoleBiz.Instance.FindRolePermissionLimitByLoginName(author);
            // Groups the dishes by dining order, so permissions and the per-order limit are
            // checked one order at a time.
            var allDics = (from g in allReturnDishes
                           group g by g.DiningOrderId into v
                           select v).ToDictionary(k => k.Key, v => v.ToList());
            foreach (var order_dishes in allDics)
            {
                decimal orderReturnAmount = 0.0M;
                DiningOrderInfo order = OrderBiz.Instance.GetOrder(order_dishes.Key);
                // Orders that cannot be loaded are skipped and add nothing to the total that the
                // daily and monthly checks use.
                if (order != null)
                {
                    List<OrderDishViewModel> list = order_dishes.Value;
                    // Dishes with the group-package property are left out of both the permission
                    // check and the amount.
                    List<OrderDishViewModel> userReturnDishes = list.FindAll(dish => dish.DishProperty != (int)DishPropertyType.GroupPackageDish);

                    //菜品有退菜权限检测
                    List<int> canNotReturnId = RoleBiz.Instance.CheckReturnOrFreeDishPermission(author, userReturnDishes.Where(o => o.RealDishNum > 0).Select(t => t.DishId).ToList(), 1);
                    // The first dish the author may not return decides the message. The check
                    // fails before any money limit is looked at.
                    if (canNotReturnId.Count > 0)
                    {
                        result.flag = false;
                        var dish = list.Find(t => t.DishId == canNotReturnId[0]);
                        result.Message = "没有【" + dish.DishName + "】的" + ROMConfig.ReturnDishDescption + "权限";
                        return result;
                    }

                    // The amount adds up the sale amount of every remaining dish, including dishes
                    // whose RealDishNum is not positive, which were not permission-checked.
                    userReturnDishes.ForEach(o => orderReturnAmount += o.DishSaleAmount);
                    needTotalMoney += orderReturnAmount;
                    if (rolelimit.SingleReturnLimit > -1)
                    {
                        usedMoney = RoleBiz.Instance.GetOrderUsedMoney(author, order_dishes.Key, RolePermissionLimitType.Return);
                        // The per-order check adds what has already been returned on this order.
                        // For example, 30 already used plus 50 now is 80, which is over a limit of
                        // 60 and fails.
                        if (usedMoney + orderReturnAmount > rolelimit.SingleReturnLimit)
                        {
                            result.flag = false;
                            result.Message = "您本次操作的单号【" + order.SerialNumber + "】已" + ROMConfig.ReturnDishDescption + "金额为：" + usedMoney.ToFixedStr() + "元";
                            result.Message += "\n本次" + ROMConfig.ReturnDishDescption + "金额为：" + orderReturnAmount.ToFixedStr() + "元";
                            result.Message += "\n超过您当前权限可" + ROMConfig.ReturnDishDescption + "的金额为：" + rolelimit.SingleReturnLimit.ToFixedStr() + "元，";
                            result.Message += ROMConfig.ReturnDishDescption + "失败！";
                            return result;
                        }
                    }
                }
            }
            // The daily check runs only after every order has passed. It compares the batch total
            // across all orders, plus what was returned today, with the daily limit.
            if (rolelimit.DailyReturnLimit > -1.00M)
            {
                usedMoney = RoleBiz.Instance.GetTodayUsedMoney(author, RolePermissionLimitType.Return);
                if (usedMoney + needTotalMoney > rolelimit.DailyReturnLimit)
                {
                    result.flag = false;
                    result.Message = "您今天[" + BusinessSettingBiz.Instance.CurrentBusinessDate.ToString("yyyy-MM-dd") + "日]已" + ROMConfig.ReturnDishDescption + "金额为：" + usedMoney.ToFixedStr() + "元";
                    result.Message += "\n本次" + ROMConfig.ReturnDishDescption + "金额为：" + needTotalMoney.ToFixedStr() + "元";
                    result.Message += "\n超过您当前权限可" + ROMConfig.ReturnDishDescption + "的金额为：" + rolelimit.DailyReturnLimit.ToFixedStr() + "元，";
                    result.Message += ROMConfig.ReturnDishDescption + "失败！";
                    return result;
                }
            }

            // The monthly check is skipped when the limit is 999999 or higher, as well as when it
            // is -1 or lower.
            if (rolelimit.MonthlyReturnLimit > -1.00M && rolelimit.MonthlyReturnLimit < 999999.00M)
            {
                usedMoney = RoleBiz.Instance.GetMonthUsedMoney(author, RolePermissionLimitType.Return);
                if (usedMoney + needTotalMoney > rolelimit.MonthlyReturnLimit)
                {
                    result.flag = false;
                    result.Message = "您本月[" + BusinessSettingBiz.Instance.CurrentBusinessDate.ToString("yyyy年MM月") + "]已" + ROMConfig.ReturnDishDescption + "金额为：" + usedMoney.ToFixedStr() + "元";
                    result.Message += "\n本次" + ROMConfig.ReturnDishDescption + "金额为：" + needTotalMoney.ToFixedStr() + "元";
                    result.Message += "\n超过您当前权限可" + ROMConfig.ReturnDishDescption + "的金额为：" + rolelimit.MonthlyReturnLimit.ToFixedStr() + "元，";
                    result.Message += ROMConfig.ReturnDishDescption + "失败！";
                    return result;
                }
            }

            return result;
        }

        #endregion

        #region 外卖

        /// <summary>
        /// 设置订单菜品状态为外带打包
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="orderDishId"></param>
        public void SetOrderDishTakeOut(long orderId, long orderDishId)
        {
            // Works on the order data held in memory. The orderId argument is not used to pick the
            // order.
            UserOrderDishDataBiz.OrderDishData odd = UserOrderDishDataBiz.Instance.OrderData;
            if (orderDishId <= 0 || odd == null)
            {
                return;
            }
            OrderDishViewModel dish = odd.Dishes.Find(o => o.OrderDishId == orderDishId);
            if (null != dish)
            {
                // Each call flips the flag, so calling twice restores the original state.
                if (dish.IsTakeOut == 1)
                {
                    dish.IsTakeOut = 0;
                }
                else
                {
                    dish.IsTakeOut = 1;
                }
                // A main package dish pushes its new flag down to all of its child dishes.
                if (dish.IsMainPackage)
                {
                    OrderDishExtend.GetPackageChildDishes(odd.Dishes, dish.OrderDishId).ForEach(o => o.IsTakeOut = dish.IsTakeOut);
                }
                // For a child dish, the parent is recomputed: it is marked take-out if any child
                // is take-out, and cleared only when no child is.
                if (dish.IsPackageDishChild)
                {
                    OrderDishViewModel mainOrderDish = odd.Dishes.Find(o => o.OrderDishId == dish.BelongOrderDishId);
                    if (mainOrderDish != null)
                    {
                        var sub_order_dishes = OrderDishExtend.GetPackageChildDishes(odd.Dishes, mainOrderDish.OrderDishId);
                        mainOrderDish.IsTakeOut = sub_order_dishes.Exists(s => s.IsTakeOut == 1) ? 1 : 0;
                    }
                }

                // The update time is touched only when a matching dish was found and changed.
                UserOrderDishDataBiz.Instance.UpdateLastUpdateTime();
            }
        }
        #endregion

        /// <summary>
        /// 修复外卖订单号错误
        /// </summary>
        public void FixSnackOrderNumberForDaySettlement()
        {
            try
            {
                // Only orders in the Take status are considered. If there are none, nothing is
                // opened or changed.
                List<DiningOrderInfo> diningOrders = OrderBiz.Instance.FindDiningOrder(DiningOrderStatus.Take);
                if (diningOrders.Count == 0)
                {
                    return;
                }

                // Selects snack orders whose first eight serial characters are not the business
                // date in yyyyMMdd form, then groups them by that eight-character prefix. Serials
                // shorter than eight characters throw here, and the outer catch ends the whole
                // run.
                var diningOrderDic = (from o in diningOrders.FindAll(o => o.OrderProperty == (long)DALLALIN.RMS.DTO.OrderPropertyType.Snack && o.SerialNumber.Substring(0, 8) != o.BusinessDate.ToString("yyyyMMdd"))
                                      group o by o.SerialNumber.Substring(0, 8) into v
                                      select v).ToDictionary(k => k.Key, v => v.ToList());
                foreach (string day in diningOrderDic.Keys)
                {
                    // The sequence part starts at index 9, so the character at index 8 is skipped.
                    // Orders are renumbered in ascending order of their old sequence.
                    List<DiningOrderInfo> noRepeatOrders = diningOrderDic[day].OrderBy(o => o.SerialNumber.Substring(9).ToInt()).ToList();
                    // A descending copy of the old sequence numbers, used below to roll back the
                    // old day's counter from the top.
                    List<int> onOrderSerialNums = noRepeatOrders.Select(o => o.SerialNumber.Substring(9).ToInt()).OrderByDescending(o => o).ToList();

                    DateTime date = DateTime.ParseExact(day, "yyyyMMdd", null, System.Globalization.DateTimeStyles.AllowWhiteSpaces);

                    // Each prefix day runs in its own transaction. A failure rolls back only that
                    // day, is logged, and the loop goes on to the next day.
                    try
                    {
                        DbUtil.DataManager.BeginTransaction();

                        noRepeatOrders.ForEach(o =>
                        {
                            // Each order takes the next serial from the current counter and saves
                            // only the SerialNumber column.
                            o.SerialNumber = OrderSerialNumBiz.Instance.GetMaxDiningOrderSerialNumber();
                            OrderBiz.Instance.UpdateOrder(o, "SerialNumber");
                        });


                        //修复订单号
                        OrderSerialNumberInfo consumptionSerialNumber = OrderSerialNumBiz.Instance.GetDiningOrderSerialNumber(date);
                        if (consumptionSerialNumber != null)
                        {
                            //管理前面的订单被删除的错误
                            long lastSerialBefore = consumptionSerialNumber.LastSerial;
                            // Lowers the counter only while the moved serials match its top value.
                            // For example, with LastSerial 12 and moved serials 12, 11, 9: 12
                            // matches, giving 11; 11 matches, giving 10; 9 does not match 10, so
                            // the loop stops with LastSerial at 10.
                            foreach (int movedSerial in onOrderSerialNums)
                            {
                                if (movedSerial != consumptionSerialNumber.LastSerial || consumptionSerialNumber.LastSerial <= 0)
                                {
                                    break;
                                }
                                consumptionSerialNumber.LastSerial--;
                            }
                            //有变化 重新产生订单号
                            if (lastSerialBefore != consumptionSerialNumber.LastSerial)
                            {
                                // The text form is the constant 90000000 plus the counter, so 10
                                // gives "90000010".
                                consumptionSerialNumber.LastSerialChar = (90000000L + consumptionSerialNumber.LastSerial).ToString();
                                OrderSerialNumBiz.Instance.UpdateConsumptionSerialNumber(consumptionSerialNumber);
                            }
                        }
                        DbUtil.DataManager.CommitTransaction();
                    }
                    catch (Exception ex)
                    {
                        DbUtil.DataManager.RollbackTransaction();
                        LogUtil.Error("修复订单号错误", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("修复订单号错误", ex);
            }
        }

        #region 微信服务器相关

        /// <summary>
        /// 启动微信业务
        /// </summary>
        public List<PollingHandledMessage> StartWXBusinesss(bool useMqtt)
        {
            // useMqtt chooses between the two polling calls on the proxy. A null reply makes the
            // method return null rather than an empty list.
            WxBusinessVModel wxBusiness = useMqtt
                ? ROMWeiXinProxy.Instance.NewPolling()
                : ROMWeiXinProxy.Instance.Polling();
            if (wxBusiness == null)
                return null;

            // Collects the handled-message records from every section below. Each section has its
            // own try/catch, so a failure in one category is logged and the later categories still
            // run.
            List<PollingHandledMessage> result = new List<PollingHandledMessage>();

            #region 砍价结果
            try
            {
                if (wxBusiness.BargainResults != null && wxBusiness.BargainResults.Count > 0)
                {
                    LogUtil.WriteBizLog("收到扫砍价结果：" + wxBusiness.BargainResults.ToJSON());
                    var bargainResults = this.BargainedDishPrice(wxBusiness.BargainResults);
                    if (bargainResults != null)
                    {
                        result.AddRange(bargainResults);
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("砍价处理错误", ex);
            }
            #endregion

            #region 扫台单
            try
            {
                if (wxBusiness.ScanResults != null && wxBusiness.ScanResults.Count > 0)
                {
                    LogUtil.WriteBizLog("收到扫台单结果：" + wxBusiness.ScanResults.ToJSON());
                    var tableScanResults = SetDiningOrderMemeberWithUseQrCodeScan(wxBusiness.ScanResults);
                    if (tableScanResults != null)
                    {
                        result.AddRange(tableScanResults);
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("扫台单处理错误", ex);
            }
            #endregion

            #region 扫餐台
            try
            {
                if (wxBusiness.SelfOrders != null && wxBusiness.SelfOrders.Count > 0)
                {
                    LogUtil.WriteBizLog("收到自助下单结果：" + wxBusiness.SelfOrders.ToJSON());

                    // Self orders are split by WechatOrderMode. Mode 2 goes to the snack importer
                    // and mode 1 to the dining importer, and orders with any other mode are not
                    // imported here.
                    var snackSelfOrders = wxBusiness.SelfOrders.FindAll(o => o.Order.WechatOrderMode == 2);
                    var snackScanResults = ImportSnackOnlineOrder(snackSelfOrders, false);
                    if (snackScanResults != null)
                    {
                        result.AddRange(snackScanResults);
                    }

                    var diningSelfOrders = wxBusiness.SelfOrders.FindAll(o => o.Order.WechatOrderMode == 1);
                    var diningScanResults = ImportOnlineOrderDish(diningSelfOrders, false);
                    if (diningScanResults != null)
                    {
                        result.AddRange(diningScanResults);
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("扫餐台处理错误", ex);
            }
            #endregion

            #region 付款结果
            try
            {
                if (wxBusiness.OrderPayments != null && wxBusiness.OrderPayments.Count > 0)
                {
                    LogUtil.WriteBizLog("收到付款结果：" + wxBusiness.OrderPayments.ToJSON());
                    var payResults = ImportOnlineOrderPay(wxBusiness.OrderPayments, false);
                    if (payResults != null)
                    {
                        result.AddRange(payResults);
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("付款处理错误", ex);
            }
            #endregion

            #region 微信消息
            try
            {
                //先导入微信信息
                if (wxBusiness.CallServices != null && wxBusiness.CallServices.Count > 0)
                {
                    LogUtil.WriteBizLog("收到消息结果：" + wxBusiness.CallServices.ToJSON());
                    var r = DisposeServiceMessage(wxBusiness.CallServices);
                    if (r != null)
                    {
                        result.AddRange(r);
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("接收服务消息错误", ex);
            }
            #endregion

            #region 自动入座
            try
            {
                if (wxBusiness.BookOrders != null && wxBusiness.BookOrders.Count > 0)
                {
                    LogUtil.WriteBizLog("收到自动预订入座结果：" + wxBusiness.BookOrders.ToJSON());
                    var r = AutoBookToOrder(wxBusiness.BookOrders);
                    if (r != null)
                    {
                        result.AddRange(r);
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("自动预订入座错误", ex);
            }
            #endregion

            #region 更新未导入订单个数
            try
            {
                // The not-imported order count and the pre-order count are stored as strings on
                // every successful poll, even when no messages arrived.
                SystemBusinessStateBiz.Instance.UpdateValue(SystemBusinessStateBiz.BusinessStateKey.Order_WaitImportWXOnlineOrderCount, wxBusiness.NotImportedOrderCount.ToString());
            }

            catch (Exception ex)
            {
                LogUtil.Error("更新未导入订单数量错误", ex);
            }
            #endregion
            #region 更新微信预点单数量
            try
            {
                SystemBusinessStateBiz.Instance.UpdateValue(SystemBusinessStateBiz.BusinessStateKey.WxOnlinePreOrderCount, wxBusiness.WxPreOrderCount.ToString());
            }
            catch (Exception ex)
            {
                LogUtil.Error("更新微信预点单数量错误", ex);
            }
            #endregion
            // Results are sent back to the WeChat service only when at least one message was
            // handled.
            if (result.Count > 0)
            {
                //将数据导回服务器
                var orderIds = result.Where(o => o.DiningOrderId > 0).Select(o => o.DiningOrderId).Distinct().ToList();
                string data = string.Empty;
                if (orderIds != null && orderIds.Count > 0)
                {
                    var uploadBiz = new UploadDataBiz();
                    var ds = uploadBiz.GetSimpleConsumptionData(orderIds);
                    var totalDb = uploadBiz.ConvertToROMTable4ConsumptionData(ds);
                    if (totalDb != null)
                    {
                        // The consumption tables are turned into a binary dataset surrogate,
                        // compressed, and then JSON-serialized into one string.
                        data = JsonConvert.SerializeObject(DALLALIN.RMS.Infrastructure.Util.CompressUtil.Compress(DALLALIN.Data.DataSetSurrogate.DataSetSurrogateHelper.DatasetToBinarySurrogate(totalDb)));
                    }
                }
                // When no order IDs were collected, or no table data was built, the results are
                // still sent with an empty data string.
                ROMWeiXinProxy.Instance.SendWXQRCodePollingHandled(result, data);
            }
            // The caller gets the same list that was reported. It is empty rather than null when
            // polling succeeded but nothing was handled.
            return result;
        }

        /// <summary>
        /// 自动预订入座
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private List<PollingHandledMessage> AutoBookToOrder(List<PollingBook> list)
        {
            List<PollingHandledMessage> result = new List<PollingHandledMessage>();
            // Each booking is handled on its own, and every booking adds exactly one message,
            // whether it succeeded or failed.
            foreach (var item in list)
            {
                string errorMessage = string.Empty;
                List<DiningOrderInfo> newOrders = new List<DiningOrderInfo>();
                try
                {
                    //下载数据
                    ResponseBookOrderData bookOrderData = ROMReservationProxy.Instance.GetBookOrderDetail((int)item.OnlineOrderId);
                    // The booking detail is downloaded and saved before the Reservation is built,
                    // since the Reservation is then constructed from the saved booking's id alone.
                    ReservationBiz.Instance.SaveReservation(bookOrderData, (int)item.OnlineOrderId, true);

                    Reservation r = new Reservation((int)item.OnlineOrderId);
                    // Seats the booking at the one table given in the polled item.
                    newOrders = r.BookToOrder(new List<int> { (int)item.DiningTableId }, true);

                }
                catch (Exception ex)
                {
                    LogUtil.Error("接收消息异常！", ex);
                    // The exception text is sent back in the message instead of stopping the
                    // remaining bookings.
                    errorMessage = ex.Message;
                }
                // The online order id is cast to int. DiningOrderId is the first created order's
                // id, or 0 when the seating failed or created no order.
                result.Add(new PollingHandledMessage
                {
                    DataType = item.DataType,
                    Id = (int)item.OnlineOrderId,
                    DataVersion = 0,
                    ErrorMessage = errorMessage,
                    DiningOrderId = newOrders.Count > 0 ? newOrders[0].OrderId : 0,
                    PId = item.PId
                });


            }
            return result;
        }
        #endregion


    }
}
