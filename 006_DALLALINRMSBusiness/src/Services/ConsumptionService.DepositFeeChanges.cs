/*
 * Runs consumption commands that change a deposit fee, change a timed fee's start time, add a
 * deposit fee, or move items between orders. Each command goes through
 * ExecuteConsumptionTranAsync, which loads a ConsumptionLogic for the consumption id and runs the
 * command's action inside a database transaction. The actions change the logic's in-memory orders
 * and fees, persist them through the shared db, and finish with UpdateOrderAndDispatchAsync. That
 * call saves the main order and raises order and consumption events for its site. Operation log
 * rows are written with the same db, so they commit or roll back together with the order changes.
 */
using MathNet.Numerics.Distributions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using NPOI.Util;
using NPOI.XSSF.Streaming;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.Services.MemberCard;
using DALLALIN.RMS.Business.Services.Print;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.Common;
using SqlSugar;
using System.Data;
using System.Diagnostics;

namespace DALLALIN.RMS.Business.Services;


public partial class ConsumptionService
{
    private async Task UpdateOrderAndDispatchAsync(DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic logic, OrderBusiness ball, SqlSugarClient db)
    {
        // The main order is saved before any event is raised, so listeners see the state that was
        // just written.
        await ball.UpdateFullAsync(logic.MainOrder.Order);
        Debug.Assert(logic.MainOrder.Order is not null);
        // The results of both dispatch calls are discarded rather than awaited. The order event is
        // raised before the consumption event, and both go to the main order's site.
        _ = RMSEngine.DispatchEvent(logic.MainOrder.Order.SiteId, new OrderDisPatchEventRequest(logic.MainOrder.Order));
        _ = RMSEngine.DispatchEvent(logic.MainOrder.Order.SiteId, new ConsumptionDispatchEventRequest(logic.Consumption));
    }

    private static async Task<ConsumptionLogic> ExecuteConsumptionTranAsync(long cid, Func<ConsumptionLogic, SqlSugarClient, Task> action)
    {
        // The connection is disposed when the method returns, whether the action succeeded or
        // threw.
        using var db = InstanceFactory.CreateDbContext().MainDb;
        // The logic is loaded before the transaction starts, and the action receives this
        // already-built instance.
        var logic = await ConsumptionLogic.BuildForConsumptionAndAttr(cid);
        var result = await db.UseTranAsync(() => action(logic, db));
        if (!result.IsSuccess)
        {
            // The caller gets the action's original exception, so a failed transaction never
            // returns a logic.
            throw result.ErrorException;
        }
        return logic;
    }

    /// <summary>
    /// 更新账单【押金】费用
    /// </summary>
    [AppService(ServiceType = AppServiceType.Command)]
    public async Task<ConsumptionLogic> ChangeDepositAmount(ChangeDepositParam param)
    {
        var (cid, depositAmount) = (param.Id, param.Amount);
        return await ExecuteConsumptionTranAsync(cid, async (logic, db) =>
        {
            // Group orders are left untouched, but the empty transaction still succeeds and the
            // unchanged logic is returned.
            if (logic.IsGroupOrder)
            {
                return;
            }
            // Only the main order's first Deposit fee counts; a null id means the order has no
            // deposit yet.
            var feeId = logic.MainOrder.OrderFees.FirstOrDefault(O => O.FeeType is OrderFeeType.Deposit)?.Id;
            if (feeId == null)
            {
                // The new fee uses the requested amount as both origin and actual amount, with all
                // promotions at zero. For example, Amount 200 gives OriginAmount 200, ActualAmount
                // 200 and IsChangedAmount 1.
                logic.MainOrder.OrderFees.Add(new OrderFeeData()
                {
                    FeeRule = string.Empty,
                    FeeConfigId = 0,
                    ActualAmount = depositAmount,
                    BizExtra = string.Empty,
                    BrandId = logic.Consumption.BrandId,
                    BusinessDate = logic.Consumption.BusinessDate,
                    ChangeAmountStaffId = 0,
                    ChangeAmountStaffName = string.Empty,
                    ConsumptionId = logic.Consumption.Id,
                    CreatedName = ServiceContext.Current?.User?.DisplayName ?? "",
                    CreatedOn = RMSDateTime.Now,
                    FeeType = OrderFeeType.Deposit,
                    FeeTypeName = "押金",
                    ConsumptionSerialNumber = logic.Consumption.SerialNumber,
                    CreatedBy = param.OperatorId,
                    Id = SnowFlakeUtil.GetId(),
                    IncomeAmount = decimal.Zero,
                    IsChangedAmount = 1,
                    IsPrepareAmountRefund = 0,
                    IsTest = 0,
                    ModifiedOn = RMSDateTime.Now,
                    OrderId = logic.MainOrder.Order.Id,
                    OrgId = logic.Consumption.OrgId,
                    OriginAmount = depositAmount,
                    PayPromoAmount = decimal.Zero,
                    PrintCount = 0,
                    PromoAmount = decimal.Zero,
                    PromoExtra = string.Empty,
                    ServiceFeeType = ServiceFeePlanType.FIXED,
                    ShopCode = logic.Consumption.ShopCode,
                    ShopName = logic.Consumption.ShopName,
                    StatusCode = 1,
                    TimeFeeExtra = string.Empty,
                    TotalPromoAmount = decimal.Zero
                });
                // No deposit existed before, so the first Deposit fee found is the one just added,
                // copied into the persisted fee type.
                PosOrderFeeInfo fee = ObjectCopyUtil.CopyFrom<OrderFeeData, PosOrderFeeInfo>(logic.MainOrder.OrderFees.FirstOrDefault(O => O.FeeType is OrderFeeType.Deposit));
                db.Insertable(fee).ExecuteCommand();
                // The consumption totals are recalculated so they include the newly added deposit.
                logic.CalcConsumptionAmount(false, false, false, false);
            }
            else if (logic.MainOrder.OrderFees.FirstOrDefault(O => O.FeeType is OrderFeeType.Deposit)?.OriginAmount != depositAmount)
            {
                // This branch runs only when the stored origin amount differs from the request. An
                // equal amount skips both the change and the log entry.
                logic.ChangeServieFeeOriginAmount(feeId.Value, param);
                await SaveOrderOperationLogByConsumption(db, LogOperationType.ChangeConsumptionDepositAmount, logic, $"￥{param.Amount}");
            }
            // This runs on every non-group path, including when the amount was unchanged, so the
            // order is always re-saved and re-dispatched.
            await UpdateOrderAndDispatchAsync(logic, _orderLogic, db);
        });

    }


    /// <summary>
    /// 修改计时开始时间
    /// </summary>
    [AppService(ServiceType = AppServiceType.Command)]
    public async Task<ConsumptionLogic> ChangeServieFeeBeginTime(ChangeTimeFeeBeginParam param)
    {
        var (cid, feeId, beginTime) = (param.Id, param.FeeId, param.BeginTime);
        return await ExecuteConsumptionTranAsync(cid, async (logic, db) =>
        {
            // The change is applied to the in-memory logic first. The save and dispatch that
            // follow persist it before the log entry is written.
            logic.ChangeServieFeeBeginTime(feeId, beginTime);
            await UpdateOrderAndDispatchAsync(logic, _orderLogic, db);
            await SaveOrderOperationLogByConsumption(db, LogOperationType.ChangeConsumptionDepositAmount, logic, $"开始计时时间修改为{beginTime.ToDateTimeString()}");
        });

    }

    /// <summary>
    /// 添加押金费用
    /// 仅支持TimeFee
    /// </summary>
    private Task<ConsumptionLogic> AddDepositFee(long cid, OrderFeeData fee)
    {
        // The fee goes only to the order whose Id equals fee.OrderId. If no order matches, nothing
        // is inserted, but the recalculation, log entry and save still run.
        return ExecuteConsumptionTranAsync(cid, async (logic, db) =>
        {
            OrderBusiness orderBusiness = new OrderBusiness(db);
            // The status is set before the copy below, so the inserted row also carries status 1.
            fee.StatusCode = 1;
            foreach (var item in logic.Orders)
            {
                if (item.Order.Id == fee.OrderId)
                {
                    item.OrderFees.Add(fee);
                    var posFee = ObjectCopyUtil.CopyFrom<OrderFeeData, PosOrderFeeInfo>(fee);
                    await orderBusiness.CreateAsync<PosOrderFeeInfo>(posFee).ConfigureAwait(false);
                    // The loop stops at the first matching order, so the fee is added and inserted
                    // at most once.
                    break;
                }
            }
            logic.CalcConsumptionAmount(false, false, false, false);
            await SaveOrderOperationLogByConsumption(db, LogOperationType.AddOrderFee, logic, "添加[押金]服务费");
            await UpdateOrderAndDispatchAsync(logic, _orderLogic, db);
        });
    }



    /// <summary>
    /// 转台
    /// </summary>
    [AppService(ServiceType = AppServiceType.Command)]
    public async Task<(ConsumptionService consumptionService, PrintService printService)> ItemSwitchOrder(ItemSwitchOrderParam param)
    {
        // Both results stay null unless the group path below runs, so non-group transfers return
        // (null, null).
        ConsumptionService cser = null;
        PrintService pser = null;
        await ExecuteConsumptionTranAsync(param.Id, async (logic, db) =>
        {
            var aimOrder = logic.Orders.FirstOrDefault(O => O.Order.Id == param.AimOrderId);
            // The source is the first order whose Id differs from the target.
            var fromOrder = logic.Orders.FirstOrDefault(O => O.Order.Id != param.AimOrderId);
            if (aimOrder == null)
            {
                throw new BusinessException("ERR_PARAM", "转台目标台子找不到！");
            }
            //支持和未开台台子合并
            var bFirst = aimOrder.OrderItems.Count == 0;
            // Sums the Time-type spend records of the source order: each record adds the negated
            // DiscountConsumeTime plus its PromoTime, with a PromoTime of decimal.MaxValue counted
            // as zero. With no Time records both sums are zero.
            var times = fromOrder.OrderSpendTimes.Where(T => T.SpendTimeProductType == (int)ProductType.Time).Select(O => new
            {
                fromTime = -O.DiscountConsumeTime,
                //开台时间不用
                PromoTime = O.PromoTime == decimal.MaxValue ? decimal.Zero : O.PromoTime
            }).Aggregate(new { fromTime = decimal.Zero, PromoTime = decimal.Zero }, (l, r) => new
            {
                fromTime = l.fromTime + r.fromTime,
                PromoTime = l.PromoTime + r.PromoTime
            });
            // For example, Time records with DiscountConsumeTime 30 and 15 and PromoTime 10 and
            // MaxValue give fTime -45 and sTime 10.
            var (fTime, sTime) = (times.fromTime, times.PromoTime);

            // A zero-priced time product is added to the source order only when the target already
            // has items. Its SpendTime is fTime + sTime, which is -35 in the example above.
            if (!bFirst)
            {
                await AddMinusOrderTimeProduct(fromOrder, new OrderDetailData<AbstractData>()
                {
                    ProductCode = MemberCardProductCode.NoChargeOrderTime.ToString(),
                    ProductName = "赠送时长",
                    SpendTime = (fTime + sTime),
                    ProductAmount = decimal.Zero,
                    ProductCount = 1,
                    ProductExtra = string.Empty,
                    ProductSubType = ProductType.Time,
                    ProductType = ProductDetailType.Time
                });

            }
            // The orders are saved and dispatched, and the transfer is logged, before any items
            // move. The group path below then saves again.
            await UpdateOrderAndDispatchAsync(logic, _orderLogic, db);
            await SaveOrderOperationLogByConsumption(db, LogOperationType.SwitchConsumption, logic, "转台操作");
            if (logic.IsGroupOrder)
            {
                // The selected items are split into a new logic. When that logic is a temporary
                // group, its orders are announced as a converted group through a group dispatch
                // scoped to the consumption's site.
                var newLogic = logic.SplitTempOrder(param.OrderItemIds);
                if (newLogic.IsTempGroup)
                {
                var wms = RMSEngine.Instance.DispatchEventGroup(logic.MainOrder.Order.SiteId, new DispatchEventGroup(new OrderConvertGroupRdDispatchEventRequest(newLogic.Orders.Select(T => T.Order))) { DispatchEventInSiteId = logic.Consumption.SiteId });
                }
                // The selected items are copied to the target before being removed from the main
                // order; in the reverse order they would be lost. The new logic is then trimmed
                // down to the selected items only.
                aimOrder.OrderItems.AddRange(logic.MainOrder.OrderItems.Where(O => param.OrderItemIds.Contains(O.Id)));
                logic.MainOrder.OrderItems.RemoveAll(O => param.OrderItemIds.Contains(O.Id));
                newLogic.MainOrder.OrderItems.RemoveAll(O => !param.OrderItemIds.Contains(O.Id));
                foreach (var item in aimOrder.OrderItems.Where(O => param.OrderItemIds.Contains(O.Id)))
                {
                    // Moved items are re-pointed at the target order so the full update below
                    // saves them under it.
                    item.OrderId = aimOrder.Order.Id;
                }


                await aimOrder.UpdateFullAsync();
                // The main order is saved again only when the logic is not a temporary group.
                if (!logic.IsTempGroup)
                {
                    await UpdateOrderAndDispatchAsync(logic, _orderLogic, db);
                }
                await logic.ChangeCustomerDetailInfoById(null, param.CustomerId, param.CustomerName);
                cser = this;
                pser = new PrintService();
                // The customer bill for the split-off logic is printed with ThrowException set to
                // false.
                await pser.PrintAsync(newLogic, new PrintService.PrintParam() { PrintType = PrintTypeEnum.PrintCustomerBill, ThrowException = false });
            }
        });
        // The returned services are the ones assigned only on the group path.
        return (cser, pser);
    }

}
