/*
 * Prepares a new consumption record and its order before they are saved, and offers three helpers
 * around them. ExecOrAppendConsumption stamps the business time span, the creator and the time,
 * draws a serial number and a flow number, and for snack orders chooses a pickup number by
 * channel, order type and configured numbering mode, then copies all of this onto the order.
 * GetConsumptionLogic rebuilds the amount logic kept in a consumption's shop cart row.
 * ExecGiftCardPayment runs the gift-card calculation through ExecuteAmountLogic and turns a
 * returned error message into an exception. GetOrderItems selects order items by key and nests
 * package and multi children under their parent.
 */
using System.Collections.Concurrent;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Common;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services;

public partial class ConsumptionService
{
    /// <summary>
    /// Fills consumption and order in place and writes no record itself; the consumption block must
    /// run first because the order block copies its values, and card is read only for its mobile
    /// tail.
    /// </summary>
    public async Task ExecOrAppendConsumption(SqlSugarClient db,
                                              ConsumptionData consumption,
                                              OrderData order,
                                              CardDetailVModel? card = null)
    {
        // Serial, flow, and daily pickup numbers are all drawn through this helper on the caller's
        // db connection.
        var sql = new OrderSerialNumBusiness(db);

        #region ==============消费记录初始化==============

        // 营业时段
        var currentBusinessTimespan = DataCache.Instance.GetCurrentBusinessTimespan();
        // With no current business time span, the consumption keeps whatever time span id and name
        // it arrived with.
        if (currentBusinessTimespan != null) {
            consumption.BusinessTimespanId = currentBusinessTimespan.BusinessTimespanId;
            consumption.BusinessTimespanName = currentBusinessTimespan.DisplayName;
        }

        // BeginTime and the order's CreatedOn and BeginTime all reuse this one instant, so every
        // timestamp on both records matches.
        consumption.CreatedOn = DateTime.Now;
        consumption.BeginTime = consumption.CreatedOn;
        // Without a current user, the creator falls back to id 0 and an empty name.
        consumption.CreatedBy = ServiceContext.Current?.User?.StaffId ?? 0;
        consumption.CreatedName = ServiceContext.Current?.User?.DisplayName ?? "";
        // The cast truncates seconds, so 14:30:59 gives 14*60+30 = 870.
        consumption.CreatePointTime = (int)consumption.CreatedOn.TimeOfDay.TotalMinutes; // 消费时间点，表示一天中已经过去的分钟数

        // 生成记录的时候，就要生成流水号和桌台取餐号，用于后续执行。如果消费类型是线上或者POS，会生成不一样的编码
        consumption.SerialNumber = await sql.GenConsumptionSerialNumber().ConfigureAwait(false);
        // The flow number depends on OrderSource and is also the fallback pickup number for snack
        // orders.
        consumption.FlowNo = await sql.GenFlowNo(consumption.OrderSource).ConfigureAwait(false);

        // Only snack orders get a generated pickup number, and only when none is set yet and
        // MealPickupMode is 1; otherwise the fallback below applies.
        if (consumption.OrderProperty == OrderPropertyType.Snack) {
            // 零售消费不会存在重复的消费记录，所以直接根据配置来生成编码
            if (string.IsNullOrEmpty(consumption.SnackTakeNumber)
                && DataCache.Instance.OnlineConfig.MealPickupMode == 1) {
                // Online orders read the Scan* settings compared with OnlineOrderNoType, while
                // other channels read the Pos* settings compared with OfflineOrderNoType; takeout
                // versus counter pickup then picks which setting of the pair.
                if (order.ChannelType == PaymentChannelType.Online) {
                    // 线上零售
                    if (order.OrderType == OrderType.TakeOut) {
                        // 外卖
                        if (DataCache.Instance.OnlineConfig.ScanTakeoutSerialNumberType
                            == (int)OnlineOrderNoType.OrderType4) {
                            // 线上外卖4位数字取后四位手机号
                            if (card != null && !card.Mobile.IsNullOrWhiteSpace() && card.Mobile.Length > 4) {
                                // The mobile must be longer than 4 characters, so 13800001234
                                // gives 1234, while a missing or 4-character mobile leaves the
                                // number empty for the FlowNo fallback.
                                consumption.SnackTakeNumber = string.Join("", card.Mobile.TakeLast(4).Select(a => a));
                            }
                        }
                        else if (DataCache.Instance.OnlineConfig.ScanTakeoutSerialNumberType
                            == (int)OnlineOrderNoType.DateOrderCount) {
                            // 线上零售外卖按日期序号计数
                            consumption.SnackTakeNumber = await sql.GenDailyTakeNumber().ConfigureAwait(false);
                        }
                        else {
                            // 线上外卖按照流水号
                            consumption.SnackTakeNumber = consumption.FlowNo;
                        }
                    }
                    else {
                        // 线上零售前台取餐
                        if (DataCache.Instance.OnlineConfig.ScanOrderSerialNumberType
                            == (int)OnlineOrderNoType.OrderType4) {
                            // 线上零售4位数字取后四位手机号
                            if (card != null && !card.Mobile.IsNullOrWhiteSpace() && card.Mobile.Length > 4) {
                                consumption.SnackTakeNumber = string.Join("", card.Mobile.TakeLast(4).Select(a => a));
                            }
                        }
                        else if (DataCache.Instance.OnlineConfig.ScanOrderSerialNumberType
                            == (int)OnlineOrderNoType.DateOrderCount) {
                            // 线上零售前台取餐按日期序号计数
                            consumption.SnackTakeNumber = await sql.GenDailyTakeNumber().ConfigureAwait(false);
                        }
                        else {
                            // 线上前台取餐按照流水号
                            consumption.SnackTakeNumber = consumption.FlowNo;
                        }
                    }
                }
                else {
                    // Same three-way choice as the online branch: phone tail, daily count, or else
                    // the flow number.
                    if (order.OrderType == OrderType.TakeOut) {
                        // 线下零售外卖
                        if (DataCache.Instance.OnlineConfig.PosTakeoutSerialNumberType
                            == (int)OfflineOrderNoType.Phone4) {
                            // 线下零售外卖取号类型为手机尾数4位
                            if (card != null && !card.Mobile.IsNullOrWhiteSpace()
                                && card.Mobile.Length > 4) {
                                consumption.SnackTakeNumber = string.Join("", card.Mobile.TakeLast(4).Select(a => a));
                            }
                        }
                        else if (DataCache.Instance.OnlineConfig.PosTakeoutSerialNumberType
                            == (int)OfflineOrderNoType.Date) {
                            // 线下零售外卖按日期序号计数
                            consumption.SnackTakeNumber = await sql.GenDailyTakeNumber().ConfigureAwait(false);
                        }
                        else {
                            // 线下零售外卖按流水号计数
                            consumption.SnackTakeNumber = consumption.FlowNo;
                        }
                    }
                    else {
                        // 线下零售前台
                        if (DataCache.Instance.OnlineConfig.PosOrderSerialNumberType
                            == (int)OfflineOrderNoType.Phone4) {
                            // 线下前台取餐按手机尾数4位
                            if (card != null && !card.Mobile.IsNullOrWhiteSpace()
                                && card.Mobile.Length > 4) {
                                consumption.SnackTakeNumber = string.Join("", card.Mobile.TakeLast(4).Select(a => a));
                            }
                        }
                        else if (DataCache.Instance.OnlineConfig.PosOrderSerialNumberType
                            == (int)OfflineOrderNoType.Date) {
                            // 线下前台取餐按日期序号计数
                            consumption.SnackTakeNumber = await sql.GenDailyTakeNumber().ConfigureAwait(false);
                        }
                        else {
                            // 线下前台取餐按照流水号计数
                            consumption.SnackTakeNumber = consumption.FlowNo;
                        }
                    }
                }
            }

            // Covers every case that produced nothing: mode not 1, phone mode without a usable
            // mobile, or an empty generated value.
            if (string.IsNullOrEmpty(consumption.SnackTakeNumber)) {
                consumption.SnackTakeNumber = consumption.FlowNo;
            }
        }

        #endregion

        #region ==============订单初始化==============

        // The order takes the consumption's numbers, time span and creator so both records can be
        // matched later.
        order.CreatePointTime = consumption.CreatePointTime;
        order.FlowNo = consumption.FlowNo;
        order.SerialNumber = consumption.SerialNumber;
        order.ConsumptionSerialNumber = consumption.SerialNumber;
        order.BusinessTimespanId = consumption.BusinessTimespanId;
        order.BusinessTimespanName = consumption.BusinessTimespanName;
        order.CreatedName = consumption.CreatedName;
        order.CreatedOn = consumption.CreatedOn;
        order.CreatedBy = consumption.CreatedBy;
        order.BeginTime = consumption.CreatedOn;
        // Null text fields become empty strings before the order is stored.
        order.OrderRemark ??= string.Empty;
        order.CancelExtra ??= string.Empty;
        order.CancelReason ??= string.Empty;
        // A pickup number already on the order is kept; otherwise it takes the consumption's
        // value, which for non-snack orders is whatever the consumption came with.
        if (string.IsNullOrWhiteSpace(order.SnackTakeNumber)) {
            order.SnackTakeNumber = consumption.SnackTakeNumber;
        }

        order.FlowNo = consumption.FlowNo;

        #endregion
    }

    /// <summary>
    /// 获取消费记录购物车中保存的算账逻辑
    /// </summary>
    public async Task<ConsumptionLogic> GetConsumptionLogic(SqlSugarClient db, long consumptionId)
    {
        // Stays null, and is returned as null, when no pos_shop_cart row exists for the id.
        ConsumptionLogic? rlt = null;
        var dishBiz = new OrderBusiness(db);
        // Only the first matching cart row is used.
        var shopCart =
            (await dishBiz.AdoSqlQueryAsync<PosShopCartInfo>($"SELECT * FROM pos_shop_cart WHERE consumption_id={consumptionId}").ConfigureAwait(false))
            .FirstOrDefault();
        if (shopCart != null) {
            // Content holds the serialized amount logic saved with the cart.
            rlt = ConsumptionLogic.DeserializeAmountLogic(shopCart.Content);
        }

        return rlt;
    }

    public async Task ExecGiftCardPayment(BiPaymentPatternInfo pay, GiftCardPayParamVModel param)
    {
        #region 算账

        var errMsg = string.Empty;
        // The callback sets errMsg through the closure, so it is read only after
        // ExecuteAmountLogic has finished awaiting.
        await ExecuteAmountLogic(async (logic, x) => {
                                     errMsg = await CalculatorBiz.CalcGiftcardPaymentAsync(param, logic);
                                 },
                                 true);

        // Any non-blank message from the calculator aborts with a MessageException that carries
        // the message.
        if (!string.IsNullOrWhiteSpace(errMsg)) {
            throw new MessageException($"会员卡支付失败:{errMsg}");
        }

        #endregion
    }

    /// <summary>
    /// Returns the items whose keys are listed, with package and multi children nested in their
    /// parent's ChildItems instead of being returned on their own.
    /// </summary>
    public async Task<List<OrderItemData>> GetOrderItems(List<string> itemKeys,
                                                         OrderModel orderModel)
    {
        var rst = new List<OrderItemData>();
        var query = from q in orderModel.OrderItems
                    where itemKeys.Contains(q.ItemKey)
                    select q;
        foreach (var item in query.ToList()) {
            // A child finds its parent by matching either PackageParentKey or MultiParentKey
            // against ItemKey.
            if (item.PackageFlag == OrderDishPackageFlag.Suit ||
                item.MultiFlag == OrderDishMultiFlag.Child) {
                var parent = orderModel.OrderItems.FirstOrDefault(
                                                                  a => a.ItemKey == item.PackageParentKey ||
                                                                       a.ItemKey == item.MultiParentKey);
                // The parent's ChildItems is cleared only when the parent is first added here, so
                // it ends up holding just the selected children; a parent added earlier through
                // the else branch keeps its existing children and gains new ones.
                if (!rst.Contains(parent)) {
                    parent.ChildItems.Clear();
                    rst.Add(parent);
                }

                // Guards against adding the same child twice, e.g. keys {A1, A2} under parent P
                // give P with ChildItems [A1, A2].
                if (parent.ChildItems.All(a => a.ItemKey != item.ItemKey)) {
                    parent.ChildItems.Add(item);
                }
            } else {
                // A parent that is itself among the keys is added here as well, unless one of its
                // children already added it.
                if (!rst.Contains(item)) {
                    rst.Add(item);
                }
            }
        }

        // No asynchronous work happens; the list is wrapped in an already completed task.
        return await Task.FromResult(rst);
    }
}
