/*
 * Turns a POS order payload into a local consumption order. It builds a PosWctOrderInfo record,
 * resolves the customer and card, and loads the items. It then keeps only the requested coupons
 * that the consumption can use and test-prices the refund before saving through
 * ExecuteAmountLogic. If anything inside the try block fails, it rolls back the current unit of
 * work and stores the record with BillSave = 1, the error text and a response snapshot, then
 * raises an alarm and rethrows. The private helpers each wrap one ConsumptionLogic call in
 * ExecuteAmountLogic, AddPayLog marks a payment paid and re-saves the order, and ExecuteTempItems
 * runs work queued on the SqlSugar context once no transaction is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Flurl;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon;
using DALLALIN.RMS.Common;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services;

/// <summary>
/// 消费相关service
/// </summary>
public partial class ConsumptionService
{
    /// <summary>
    /// 获取消费创单
    /// </summary>
    /// <param name="orderData"></param>
    /// <param name="operatorId"></param>
    /// <param name="operatorName"></param>
    /// <returns></returns>
    public async Task<string> CreateWctOrder(WctOrderDataModel orderData, long operatorId, string? operatorName)
    {
        // Built before the try block, so errors here propagate without a failure record being
        // saved. BillTime must match "yyyy-MM-dd HH:mm:ss" exactly or ParseExact throws.
        // OriginalCheckNo fills both WctOrderSn and OriginalOrderSn. TotalQty sums ItemNum, e.g.
        // items of 2 and 1.5 give 3.5; a null product list gives 0 lines and 0 quantity.
        var orderInfo = new PosWctOrderInfo
        {
            PosClientId = orderData.Head.CdeskInfo.CdeskId.ObjToInt(),
            OperationType = orderData.Head.PrintType.ObjToInt(),
            OrderProperty = orderData.Head.OrderType.ObjToInt(),
            PrintSn = orderData.Head.SerialNo,
            WctOrderSn = orderData.Head.OriginalCheckNo,
            OrderNo = orderData.Head.CheckNo,
            SourceType = orderData.Head.AccountBook.ObjToInt(),
            WctOrderCreateTime = DateTime.ParseExact(orderData.Head.BillTime, "yyyy-MM-dd HH:mm:ss",
                System.Globalization.CultureInfo.CurrentCulture),
            WctOrderSubmitTime = RMSDateTime.Now,
            TableName = orderData.Head.TableInfo?.TableName,
            TableAreaName = orderData.Head.TableInfo?.TableAreaName,
            Guest = orderData.Head.CovCount.ObjToInt(),
            PosUserId = orderData.Head.CashierInfo?.CashierId.ObjToInt(),
            PosUserName = orderData.Head.CashierInfo?.CashierName,
            SettlementTime = RMSDateTime.Now,
            TotalLines = orderData.Product?.Count ?? 0,
            TotalQty = orderData.Product?.Sum(a => a.ItemNum.ObjToDecimal()) ?? 0m,
            PosCreateUserId = operatorId,
            PosCreateUserName = operatorName,
            OriginalOrderSn = orderData.Head.OriginalCheckNo,
        };
        // The id is set before the try so the failure record inserted in the catch carries the
        // same id.
        orderInfo.Id = SnowFlakeUtil.GetId();
        // Serialized once and reused for the log entry, LocalTradeData and the failure path.
        var bizLocalData = orderData.ToJson();
        MainRemind.Add(new List<string> { $"创建消费单: 销售单据{orderData.Head.CheckNo}, 原始单据{orderInfo.WctOrderSn}" }, bizLogContent: bizLocalData);//记录下日志
        //获取用户信息
        var (customer, card) = await new CardService().GetCustomer(orderInfo.PosClientId, orderData.Head.VipGtraceNo);
        // Rejects the order only when a member number was supplied, no customer was found and
        // DealWay is null. This is still outside the try, so no failure record is written.
        if (customer == null && !orderData.Head.VipGtraceNo.IsNullOrWhiteSpace() && BalanceAccountService.DealWay == null)
        {
            throw new BusException($"{orderData.Head.VipGtraceNo}.没有该会员号。未获取到用户信息，创单失败!");
        }
        // Without a matched customer, the consumer looked up with ConsumerService.OrderTaxiAccount
        // is used; the null-forgiving operator below relies on that lookup returning one.
        var realCustomer = customer ?? await new ConsumerService().GetCustomer(0, ConsumerService.OrderTaxiAccount);
        // With no card an empty CardDetailVModel is passed, so later code sees no card rather than
        // null.
        var cardDetail = card != null ? new CardDetailVModel { Card = card } : new CardDetailVModel();
        try
        {
            orderInfo.LocalTradeData = bizLocalData;
            var consumption = new LocalConsumption(orderInfo, realCustomer!, cardDetail);
            //获取商品
            await consumption.GetItems();
            var couponLogic = new CouponLogic();
            //获取可使用的优惠券
            List<BaseCouponVModel> reqCoupons;
            // Stays "-" when no coupons were requested.
            var couponTypeName = "-";
            if (orderData.Couponuse.IsNullOrEmpty())
                reqCoupons = new List<BaseCouponVModel>();
            else
            {
                // One random code is shared by every requested coupon of this order.
                var codePri = RandomUtil.GetRandomPrimaryCode();
                reqCoupons = orderData.Couponuse.Select(cu => new BaseCouponVModel
                {
                    CouponId = cu.TicketNo,
                    UseNum = cu.TradeNum.ObjToDecimal(),
                    CodePrimary = $"{codePri}",
                }).ToList();
                var usableCoupon = await couponLogic.GetUsableCoupons(consumption);
                var responseCoupons = usableCoupon.usableCoupons;
                // Joins the type names of all usable coupons returned, not only those that were
                // requested.
                couponTypeName = responseCoupons.Select(rc => rc.CouponTypeName).Join("、");
                var canUseCoupons = new List<BaseCouponVModel>();
                // Keeps a requested coupon only if its CouponId is in the usable list, copying its
                // type over; others are dropped silently. Requesting A and B when B and C are
                // usable keeps only B.
                foreach (var rc in reqCoupons)
                {
                    var uc = responseCoupons.FirstOrDefault(rc1 => rc.CouponId == rc1.CouponId);
                    if (uc != null)
                    {
                        rc.CouponType = uc.CouponType;
                        rc.CouponTypeName = uc.CouponTypeName;
                        canUseCoupons.Add(rc);
                    }
                }
                reqCoupons = canUseCoupons;
            }
            //获取会员可用优惠券并使用
            if (consumption.UserInfo.VipCard != null)
            {
                // Coupons are applied only for members with a VIP card, and InAmount is the sum of
                // UseNum of the coupons the call returns.
                var useCoupons = reqCoupons.Count > 0
                    ? await ExecuteAmountLogic(async (l, db) => await couponLogic.UseCoupons(l, reqCoupons), false)
                    : new List<BaseCouponVModel>();
                orderInfo.CouponType = couponTypeName;
                orderInfo.InAmount = useCoupons.Sum(uc => uc.UseNum);
            }
            else
            {
                // Without a VIP card, leftover usable coupons are an error unless DealWay is set;
                // otherwise they are ignored and InAmount is 0.
                if (reqCoupons.Count > 0 && BalanceAccountService.DealWay==null)
                {
                    throw new Exception($"优惠券{reqCoupons.Select(rv => rv.CouponId).Join()}不可用，使用的是临时账号没有权限使用哦！");
                }
                orderInfo.CouponType = null;
                orderInfo.InAmount = 0;
            }

            //整单测价格
            if (orderData.IsApportBillRefund == 1)
            {
                // Test-prices a whole-bill refund of the negated consumption amount, e.g. an
                // amount of 100 is tested as -100; a false result aborts the order.
                var testResult =
                    await consumption.CalcPriceAmount(CalTradeType.Refund, 1, -consumption.OrderPack.Consumption.ConsumptionAmount);

                if (!testResult)
                {
                    throw new Exception(
                        $"该单总金额为{consumption.OrderPack.Consumption.ConsumptionAmount}元，无法退{consumption.OrderPack.Consumption.ConsumptionAmount}元。");
                }
            }
            else
            {
                //总单测价格
                var testResult =
                    await consumption.CalcTotalAmount(CalTradeType.Refund, -consumption.OrderPack.Consumption.ConsumptionAmount, logic =>
                    {
                        // Any discounts from the payload are attached as extra parameters to the
                        // total-amount test.
                        logic.HandleParams(p =>
                        {
                            if (orderData.Discountuse is { Count: > 0 })
                            {
                                p.JoinParamItem<CaOrderDiscountRequestExtraVModel>(c =>
                                {
                                    c.Discounts = orderData.Discountuse.Select(d =>
                                        {
                                            return new CaOrderDiscountRequestModel
                                            {
                                                RequestAmount = Math.Abs(d.AttrVal1.ObjToDecimal()),
                                                DiscountUniFlag = d.AttrVal37,
                                            };
                                        })
                                        .ToList();
                                });
                            }
                        });
                    });
                if (!testResult)
                {
                    throw new Exception($"该单总金额为{consumption.OrderPack.Consumption.ConsumptionAmount}元，无法退{consumption.OrderPack.Consumption.ConsumptionAmount}元。");
                }

            }
            // Meal orders must also pass the table check, whose message becomes the BusException
            // text.
            if (consumption.OrderPack.Consumption.OrderProperty == OrderPropertyType.MealOrder)
            {
                var (success, msg) = TableLogic.CanModifyTable(consumption.OrderPack.Consumption);
                if (!success)
                {
                    throw new BusException(msg);
                }
            }
            // Saves the order only after every check above has passed.
            await ExecuteAmountLogic(async (l, db) => await AddOrder(l, db));
            // The reply includes the managed thread id and the new OrderSn.
            var successMsg = $"当前操作线程：{Thread.CurrentThread.ManagedThreadId}{Environment.NewLine}";
            successMsg += $"创建新账单成功，账单编号：{consumption.OrderPack.Consumption.OrderSn}";
            return successMsg;
        }
        catch (Exception exception)
        {
            try
            {
                // Rolls back only when a unit of work is current.
                if (CurUow != null)
                {
                    CurUow.RollBackTran();
                }

                //保持单据，用于查询时判断
                //BillSave其它字段必须与传入一致
                orderInfo.LocalTradeData = bizLocalData; //订单数据回传资金管理
                orderInfo.ErrorMsg = exception.GetExceptionAllMsg();
                // BillSave = 1 marks the record as stored after an error, so later queries can
                // tell it apart.
                orderInfo.BillSave = 1;
                var response = new WctOrderCreateResponse()
                {
                    CashTaiSign = "未知",
                    CdeskID = orderData.Head.CdeskInfo.CdeskId,
                    CheckNo = orderData.Head.CheckNo,
                    Guest = orderData.Head.CovCount,
                    OriginalCheckNo = orderData.Head.OriginalCheckNo,
                    OrderDetail = new()
                };

                // MapTo may return null; the detail is then added to the list and passed to the
                // alarm as null.
                var detail = MapperHelper.MapTo<WctOrderDetailResponse>(orderData.Consumption);
                if (detail != null)
                {
                    detail.BillSave = 1;
                    detail.ErrorMsg = exception.GetExceptionAllMsg();
                }
                response.OrderDetail.Add(detail);
                orderInfo.LocalTradeResponseData = response.ToJson();
                // The failure record goes through OrderBusiness.Instance() with no unit of work
                // passed, separately from the one just rolled back.
                await OrderBusiness.Instance().CurdInsert(orderInfo);

                MainRemind.Add(new List<string> { $"创建消费单出错: {exception.GetExceptionAllMsg()}，请联系管理员查看" },
                    AlarmModuleEnum.CounterOrder, detail, false);
            }
            catch (Exception e)
            {
                // A failure while recording the error is only logged, so the original exception
                // still reaches the rethrow below.
                LogUtil.Error("出错后记录失败", e);
            }
            // A bare throw keeps the original exception and its stack trace for the caller.
            throw;
        }
    }

    /// <summary>
    /// 添加套餐商品
    /// </summary>
    /// <param name="groupUniFlag"></param>
    /// <param name="compItem"></param>
    /// <param name="mustRequestExtraVm"></param>
    /// <returns></returns>
    private async Task<List<OrderItemData>> AddCompItems(string groupUniFlag,
        OrderItemData compItem,
        DishMustRequestExtraVModel? mustRequestExtraVm = null)
    {
        // Adds one combo item; the second argument is true here, unlike most other helpers in this
        // class.
        var items = await ExecuteAmountLogic(async (l, db) => await l.AddCompItems(groupUniFlag, compItem, mustRequestExtraVm), true);
        return items;
    }

    /// <summary>
    /// 添加套餐商品
    /// </summary>
    /// <param name="groupUniFlag"></param>
    /// <param name="compItems"></param>
    /// <param name="mustRequestExtraVm"></param>
    /// <returns></returns>
    private async Task<List<OrderItemData>> AddCompItems(string groupUniFlag,
        List<OrderItemData> compItems,
        DishMustRequestExtraVModel? mustRequestExtraVm = null)
    {
        // Same as the single-item overload, but for a list of combo items.
        var items = await ExecuteAmountLogic(async (l, db) => await l.AddCompItems(groupUniFlag, compItems, mustRequestExtraVm), true);
        return items;
    }

    /// <summary>
    /// 异步创建支付记录并开始退款
    /// </summary>
    /// <param name="payInfo"></param>
    /// <param name="db"></param>
    /// <param name="logic"></param>
    /// <returns></returns>
    private async Task AddPayLog(PosConsumptionPayInfo payInfo, SqlSugarClient db, ConsumptionLogic logic)
    {
        //直接完结支付
        payInfo.SuccessTime = RMSDateTime.Now;
        // The payment is marked paid with the current time right away; this method waits for no
        // external confirmation.
        payInfo.PayStatus = (int)OrderPayStatus.Paid;
        //记录订单支付信息
        if (payInfo.Id == 0)
        {
            // An existing id is kept; a new snowflake id is drawn only when it is 0.
            payInfo.Id = SnowFlakeUtil.GetId();
        }
        // The payment row is inserted before the in-memory logic learns of it.
        await db.Insertable(payInfo).ExecuteCommandAsync();
        // The logic receives a copy of the payment with an empty refund list.
        logic.AddOrChangePay(new ConsumptionPayVModel()
        {
            Refunds = new List<ConsumptionPayRefundData>(),
            Pay = ObjectCopyUtil.CopyFrom<PosConsumptionPayInfo, ConsumptionPayData>(payInfo)
        });
        // The temporary amount log is updated before the order is saved again with the new
        // payment.
        await UpdateTempAmountLog(logic, db);
        await AddOrder(logic, _orderLogic, db);

        // Desk orders with a positive commission fee also get their filing commission added or
        // updated.
        if (logic.Consumption.OrderProperty == OrderPropertyType.DeskOrder && logic.OrderFees.Any(a => a.DishFeeType == FeeType.COMMISSION && a.DishFeeAmt> 0))
        {
            await AddOrUpdateFilingCommission(logic, db, true);
        }
    }

    /// <summary>
    /// 重建订单逻辑
    /// </summary>
    /// <param name="items"></param>
    /// <param name="db"></param>
    /// <returns></returns>
    private async Task ReCreateOrder(List<OrderItemData> items, SqlSugarClient db)
    {
        // Passes the caller's db so the rebuild runs on the same client and transaction.
        await ExecuteAmountLogic(async (l, _) => await l.ReCreateOrder(items), false, db);
    }

    /// <summary>
    /// 更新商品餐盒
    /// </summary>
    /// <param name="itemBoxMaps"></param>
    /// <returns></returns>
    private async Task UpdateItemBoxes(IEnumerable<Dictionary<string, OrderItemData>> itemBoxMaps)
    {
        await ExecuteAmountLogic(async (l, db) => await l.UpdateItemBoxes(itemBoxMaps), false);
    }

    /// <summary>
    /// 添加商品
    /// </summary>
    /// <param name="items"></param>
    /// <param name="sameItemNumAddUp"></param>
    /// <param name="autoBanquentNum"></param>
    /// <param name="db"></param>
    /// <returns></returns>
    private async Task<List<OrderItemData>> AddItems(List<OrderItemData> items, bool sameItemNumAddUp, bool autoBanquentNum, SqlSugarClient db)
    {
        // Null or empty input returns a new empty list without calling the logic.
        if (items.IsNullOrEmpty())
        {
            return new List<OrderItemData>();
        }
        // Runs on the caller's db, so added items share its transaction.
        return await ExecuteAmountLogic(async (l, _) => await l.AddItems(items, sameItemNumAddUp, autoBanquentNum), false, db);
    }

    /// <summary>
    /// 事务完成后执行暂存的操作
    /// </summary>
    /// <param name="db"></param>
    /// <returns></returns>
    private async Task ExecuteTempItems(SqlSugarClient db)
    {
        try
        {
            // Runs only when no transaction is open and something is queued.
            if (db.Ado.IsNoTran() && db.Context.TempItems.Count > 0)
            {
                foreach (var (_, value) in db.Context.TempItems)
                {
                    // An Action runs synchronously, a Func<Task> is awaited, and any other value
                    // is skipped.
                    switch (value)
                    {
                        case Action action:
                            action();
                            break;
                        case Func<Task> func:
                            await func();
                            break;
                    }
                }
            }
        }
        catch (Exception e)
        {
            // The first failure stops the remaining queued items and is logged, not rethrown.
            LogUtil.Error("处理事务后事务错误", e);
        }
    }

    /// <summary>
    /// 修改商品价格
    /// </summary>
    /// <param name="itemKeyAndPriceMaps"></param>
    /// <returns></returns>
    private async Task ChangeItemPrices(Dictionary<string, decimal> itemKeyAndPriceMaps)
    {
        // Keys of the map identify items and values are their new prices.
        await ExecuteAmountLogic(async (l, db) => await l.ChangeItemPrices(itemKeyAndPriceMaps), false);
    }

    /// <summary>
    /// 确认订单银行卡支付
    /// </summary>
    /// <param name="pay"></param>
    /// <param name="param"></param>
    /// <returns></returns>
    public async Task ConfirmOrderBankPayForWct(BiPaymentPatternInfo pay, BankPayParamVModel param)
    {
        // The default arguments of ExecuteAmountLogic apply here, unlike the helpers above.
        await ExecuteAmountLogic(async (l, db) =>
        {
            // Binds OrderBusiness to a unit of work built from the same db as the pay handling.
            var uow = SugarUowFactory.GetUow(db);
            var orderBusiness = OrderBusiness.Instance(uow);
            await l.OnPayAmountHandle(param);
            // OrderRemainAmount is reset after the pay amount is applied and before the order is
            // saved.
            l.Consumption.OrderRemainAmount = Consumption.OrderChangeNum;//清除一次金额
            // Saves the whole OrderPack, including the changes made by the pay handling.
            await orderBusiness.Curd(db, l.OrderPack);
        });
    }
}
