/*
 * Handles per-order actions for a consumption: waiting and calling up dishes, locks, returns and
 * reminders, timed and prepaid service fees, deposits, coupons, pre-settlement, table changes and
 * table grouping, and reprints. Most instance methods take the database client from the current
 * unit-of-work context and hand the change to the shared OrderLogic object, which mutates the
 * consumption in memory. Where a method tests OrderLogic.SaveTrigger, the bit set by that call
 * decides whether anything is persisted. Saving goes through SaveConsumptionLogic, and some paths
 * also call SaveConsumption. The static methods skip OrderLogic and build their own logic object
 * for a given consumption or table group.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz;
using SqlSugar;
namespace DALLALIN.RMS.Business.Services;

/// <summary>
/// 消费流程业务
/// </summary>
public partial class ConsumptionService
{
    /// <summary>
    /// 标记菜品等叫
    /// </summary>
    /// <returns></returns>
    public async Task SetItemWaitCall(List<string> groupUniKeys, bool isCancel)
    {
        // The same client instance is used for the item query, the per-row updates and the final
        // logic save.
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        // Rows are selected by membership of GroupUniKey in the list, so a key repeated in the
        // list still matches each row only once.
        var items = await db
        .Queryable<PosOrderItemInfo>()
        .Where(w => groupUniKeys.Contains(w.GroupUniKey)).ToListAsync();
        foreach (var item in items)
        {
            // Example: isCancel=false sets WaitCall to 1, marking the dish as waiting;
            // isCancel=true sets it back to 0.
            item.WaitCall = isCancel ? 0 : 1;
            // Runs one UPDATE per loaded row, restricted to that row's Id; with
            // ignoreAllNullColumns, properties that are null on the entity are left out of the SET
            // list, so only non-null columns (WaitCall among them) are written.
            await db.Updateable(item)
                .Where(it => it.Id == item.Id)
                .IgnoreColumns(ignoreAllNullColumns: true)
                .ExecuteCommandAsync();
        }
        // Only LocalPOS and DineMap consumptions have their logic saved afterwards; for any other
        // data source the item rows are updated but no logic save happens here.
        switch (OrderLogic.Consumption.DataSource)
        {
            case ConsumptionDataSource.LocalPOS:
            case ConsumptionDataSource.DineMap:
                await SaveConsumptionLogic(OrderLogic, db, false);
                break;
        }
    }
    /// <summary>
    /// 标记菜品等叫
    /// </summary>
    /// <returns></returns>
    public async Task SetBatchItemsWaitCall(List<string> groupUniKeys)
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();

        // A single set-based UPDATE with no rows loaded first; in SqlSugar's SetColumns the ==
        // inside the lambda is an assignment of 1, not a comparison.
        await db.Updateable<PosOrderItemInfo>()
        .SetColumns(it => it.WaitCall == 1)
        .Where(w => groupUniKeys.Contains(w.GroupUniKey)).ExecuteCommandAsync();

        // Same data-source gate as SetItemWaitCall: the logic is saved only for LocalPOS and
        // DineMap.
        switch (OrderLogic.Consumption.DataSource)
        {
            case ConsumptionDataSource.LocalPOS:
            case ConsumptionDataSource.DineMap:
                await SaveConsumptionLogic(OrderLogic, db, false);
                break; 
        }
    }
    /// <summary>
    /// 菜品起菜
    /// </summary>
    /// <returns></returns>
    public async Task SetItemCallUp(List<string> groupUniKeys)
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();

        // Inverse of SetBatchItemsWaitCall: writes WaitCall = 0 for every matching row in one
        // statement, then applies the same LocalPOS/DineMap save gate.
        await db.Updateable<PosOrderItemInfo>()
        .SetColumns(it => it.WaitCall == 0)
        .Where(w => groupUniKeys.Contains(w.GroupUniKey)).ExecuteCommandAsync();

        switch (OrderLogic.Consumption.DataSource)
        {
            case ConsumptionDataSource.LocalPOS:
            case ConsumptionDataSource.DineMap:
                await SaveConsumptionLogic(OrderLogic, db, false);
                break; 
        }
    }
    /// <summary>
    /// 订单加锁/解锁
    /// </summary>
    /// <param name="param">加锁参数</param>
    /// <returns></returns>
    public async Task LockOrder(LockOrderParamVModel param)
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        // A null flag leaves that lock as it is, so one lock can change without touching the
        // other; e.g. LockKitPrint=true with LockGuestCounting=null changes only the kitchen-print
        // lock.
        if (param.LockKitPrint != null)
        {
            OrderLogic.People.LockKitPrint = param.LockKitPrint.Value;
        }

        if (param.LockGuestCounting != null)
        {
            OrderLogic.People.LockGuestCounting = param.LockGuestCounting.Value;
        }

        // Saved unconditionally and with true as the third argument, whereas the item operations
        // above pass false.
        await SaveConsumptionLogic(OrderLogic, db, true);
    }
    /// <summary>
    /// 订单解锁
    /// </summary>
    /// <returns></returns>
    public async Task UnLockOrder()
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        // Both locks are cleared whatever their previous values were, then saved the same way as
        // LockOrder.
        OrderLogic.People.LockKitPrint = false;
        OrderLogic.People.LockGuestCounting = false;
        await SaveConsumptionLogic(OrderLogic, db, true);
    }
    /// <summary>
    /// 退菜
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    public async Task ReturnOrderItem(ReturnOrderItemParamVModel param)
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        // The logic applies the return in memory and records what changed as bits in SaveTrigger.
        await OrderLogic.ReturnOrderItem(param, db);
        // Bitwise test of the Returned flag; if the logic did not set it, nothing is persisted by
        // this method.
        if ((ConsumptionSaveTrigger.Returned & OrderLogic.SaveTrigger) != 0)
        {
            await SaveConsumptionLogic(OrderLogic, db, false);
            // Non-cloud consumptions get a second write: SetOnlyChangeConsumption is called just
            // before SaveConsumption, so it takes effect for that save only, after the logic save
            // has already run.
            if (!OrderLogic.Consumption.IsCloudConsumption)
            {
                OrderLogic.SetOnlyChangeConsumption();
                await SaveConsumption(OrderLogic, db);
            }
        }
    }
    /// <summary>
    /// 取消退菜
    /// </summary>
    /// <returns></returns>
    public async Task CancelReturnOrderItem(string groupUniKey)
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        // Single-key variant; it is gated by the same ReturnCanceled bit and follows the same
        // two-step save as the list overload below.
        await OrderLogic.CancelReturnOrderItem(groupUniKey);
        if ((ConsumptionSaveTrigger.ReturnCanceled & OrderLogic.SaveTrigger) != 0)
        {
            await SaveConsumptionLogic(OrderLogic, db, false);
            if (!OrderLogic.Consumption.IsCloudConsumption)
            {
                OrderLogic.SetOnlyChangeConsumption();
                await SaveConsumption(OrderLogic, db);
            }
        }
    }
    /// <summary>
    /// 取消退菜
    /// </summary>
    /// <param name="groupUniKeys"></param>
    /// <returns></returns>
    public async Task CancelReturnOrderItem(List<string> groupUniKeys)
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        // List variant of the same operation, with the same ReturnCanceled gate and the non-cloud
        // second save.
        await OrderLogic.CancelReturnOrderItem(groupUniKeys);
        if ((ConsumptionSaveTrigger.ReturnCanceled & OrderLogic.SaveTrigger) != 0)
        {
            await SaveConsumptionLogic(OrderLogic, db, false);
            if (!OrderLogic.Consumption.IsCloudConsumption)
            {
                OrderLogic.SetOnlyChangeConsumption();
                await SaveConsumption(OrderLogic, db);
            }
        }
    }
    /// <summary>
    /// 催菜
    /// </summary>
    /// <returns></returns>
    public async Task ReminderOrderItem(List<string> groupUniKeys)
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        await OrderLogic.ReminderOrderItem(groupUniKeys);
        // Only the HasReminder bit triggers a logic save; unlike returns, no separate
        // SaveConsumption follows.
        if ((ConsumptionSaveTrigger.HasReminder & OrderLogic.SaveTrigger) != 0)
        {
            await SaveConsumptionLogic(OrderLogic, db, false);
        }
    }
    /// <summary>
    /// 订单添加服务费
    /// </summary>
    /// <param name="orderId"></param>
    /// <param name="plan"></param>
    /// <returns></returns>
    public async Task CreateOrderServiceFee(long orderId, ServiceFeePlanVModel plan)
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        //创建服务费
        var info = await OrderLogic.CreateOrderServiceFee(orderId, plan);
        // The logic is saved whatever the fee creation returned; there is no SaveTrigger check on
        // this path.
        await SaveConsumptionLogic(OrderLogic, db, false);
    }
    /// <summary>
    /// 订单移除服务费
    /// </summary>
    /// <param name="feeId"></param>
    /// <returns></returns>
    public async Task RemoveOrderServiceFee(long feeId)
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        await OrderLogic.RemoveOrderServiceFee(feeId);
        // Persisted only when the logic reports RemovedServiceFee, so a removal that changed
        // nothing writes nothing.
        if ((ConsumptionSaveTrigger.RemovedServiceFee & OrderLogic.SaveTrigger) != 0)
        {
            await SaveConsumptionLogic(OrderLogic, db, false);
        }
    }
    /// <summary>
    /// 改变计时收费状态
    /// </summary>
    /// <param name="feeIds"></param>
    /// <param name="status"></param>
    /// <returns></returns>
    public async Task ChangeTimeServiceFeeStatus(List<long> feeIds, ServiceFeeTimeStatus status)
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        // Gated by the ServiceFeeChanged bit, the same bit TimerServiceStopDuration checks.
        await OrderLogic.ChangeTimeServiceFeeStatus(feeIds, status);
        if ((ConsumptionSaveTrigger.ServiceFeeChanged & OrderLogic.SaveTrigger) != 0)
        {
            await SaveConsumptionLogic(OrderLogic, db, false);
        }
    }
    /// <summary>
    /// 计时收费暂停消费分钟数
    /// </summary>
    /// <param name="feeId"></param>
    /// <param name="stopDuration"></param>
    /// <returns></returns>
    public async Task TimerServiceStopDuration(long feeId, int stopDuration)
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        // The pause length goes to the logic as given; saving depends on the ServiceFeeChanged
        // bit.
        await OrderLogic.TimerServiceStopDuration(feeId, stopDuration);
        if ((ConsumptionSaveTrigger.ServiceFeeChanged & OrderLogic.SaveTrigger) != 0)
        {
            await SaveConsumptionLogic(OrderLogic, db, false);
        }
    }
    /// <summary>
    /// 修改服务费原价
    /// <para>处理预约服务费用</para>
    /// </summary>
    /// <param name="feeId">收费记录id</param>
    /// <param name="param">金额参数</param>
    /// <returns></returns>
    public async Task ChangeServieFeeOriginAmount(long feeId, ChangeServiceFeeParamVModel param)
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();

        // The amount change is always followed by a logic save, with no trigger check.
        await OrderLogic.ChangeServieFeeOriginAmount(feeId, param);
        await SaveConsumptionLogic(OrderLogic, db, false);
    }
    /// <summary>
    /// 创建或修改预收入账
    /// </summary>
    /// <param name="depositAmount"></param>
    /// <param name="param"></param>
    /// <returns></returns>
    public async Task CreateOrUpdatePrepareAmount(decimal depositAmount, ChangeServiceFeeParamVModel param)
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        // Creates or updates the prepaid entry in the logic and always saves afterwards.
        await OrderLogic.CreateOrUpdatePrepareAmount(depositAmount, param);
        await SaveConsumptionLogic(OrderLogic, db, false);
    }
    /// <summary>
    /// 改变计时收费开始时间
    /// </summary>
    /// <param name="feeId">收费记录id</param>
    /// <param name="beginTime">开始时间</param>
    /// <returns></returns>
    public async Task ChangeServieFeeBeginTime(long feeId, DateTime beginTime)
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        // The new start time is applied in the logic and saved unconditionally.
        await OrderLogic.ChangeServieFeeBeginTime(feeId, beginTime);
        await SaveConsumptionLogic(OrderLogic, db, false);
    }
    /// <summary>
    /// 创建预收入账费用
    /// </summary>
    /// <param name="fee"></param>
    /// <returns></returns>
    public async Task CreatePrepareAmountServiceFee(OrderFeeData fee)
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        var info = await OrderLogic.CreatePrepareAmountServiceFee(fee);
        // A null result means no fee was created, and in that case the save is skipped.
        if (info != null)
        {
            await SaveConsumptionLogic(OrderLogic, db, false);
        }
    }
    /// <summary>
    /// 预收入账小票
    /// </summary>
    /// <returns></returns>
    public async Task PrintPrepareAmountBill()
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        var info = await OrderLogic.PrintPrepareAmountBill();
        // Printing the prepaid bill is still followed by a logic save, unlike the reprint methods
        // further down, which save nothing.
        await SaveConsumptionLogic(OrderLogic, db, false);
    }
    /// <summary>
    /// 菜品切换订单
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    public async Task ItemSwitchOrder(ItemSwitchOrderParam param)
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        // The logic receives the database client as well as the parameters; the save below then
        // runs on that same client.
        await OrderLogic.ItemSwitchOrder(db, param);
        await SaveConsumptionLogic(OrderLogic, db, false);
    }
    /// <summary>
    /// 创建消费押金凭证
    /// </summary>
    /// <param name="param"></param>
    /// <param name="dbTran">数据库实例，优先传入实例，事务下传入一致实例</param>
    public async Task CreateConsumptionDeposit(CreateConsumptionDepositParamVModel param, SqlSugarClient? dbTran = null)
    {
        // When dbTran is null, the client from the current unit of work is used.
        var db = dbTran ?? UnitOfWorkContext.Current.GetCurrentIocDbClient();
        //创建消费明细账
        var action = OrderLogic.CreateConsumptionDeposit(param);
        //存储退款凭证
        await db.Insertable(CreateDepositInfo(OrderLogic, param)).ExecuteCommandAsync();
        // The deposit record is inserted first and the logic is saved after it, both through the
        // same client.
        await SaveConsumptionLogic(OrderLogic, db, false);
    }
    /// <summary>
    /// Builds the deposit record from the request and the current consumption: BalanceAmount comes
    /// from RemainAmount and OriginAmount from TotalAmount, while the paid and refund amounts start
    /// at 0 and OperationType and StatusCode are set to the literal 1. The Id is a new
    /// SnowFlakeUtil id, CreatedOn is local DateTime.Now, and the terminal fields come from the
    /// requesting device in ServiceContext.
    /// </summary>
    private static PosConsumptionDepositInfo CreateDepositInfo(ConsumptionLogic logic, CreateConsumptionDepositParamVModel param)
    {
        return new PosConsumptionDepositInfo
        {
            BalanceAmount = param.RemainAmount,
            BizExtra = string.Empty,
            BrandId = logic.Consumption.BrandId,
            BusinessDate = logic.Consumption.BusinessDate,
            ConsumptionId = logic.Consumption.Id,
            Id = SnowFlakeUtil.GetId(),
            ConsumptionSerialNumber = logic.Consumption.SerialNumber,
            CreatedBy = param.OperatorId,
            CreatedName = param.OperatorName,
            CreatedOn = DateTime.Now,
            CustomerName = param.CustomerName,
            CustomerPhone = param.CustomerPhone,
            DepositId = param.DepositOrderId,
            DepositSerial = param.SerialNumber,
            DepositType = (int)param.DepositType,
            BookingOrderId = param.BookingOrderId,
            PaymentName = param.PaymentName,
            OperationType = 1,
            OrgId = logic.Consumption.OrgId,
            OriginAmount = param.TotalAmount,
            PaidAmount = 0,
            RefundActualAmount = 0,
            RefundTotalAmount = 0,
            ShopCode = logic.Consumption.ShopCode,
            ShopName = logic.Consumption.ShopName,
            StatusCode = 1,
            TerminalId = ServiceContext.Current.RequestTerminal.DeviceId,
            TerminalName = ServiceContext.Current.RequestTerminal.Name,
            DepositCreateTime = param.DepositCreateTime
        };
    }
    /// <summary>
    /// 存储消费押金
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    public async Task DepositPay(DepositPayParamVModel param)
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        // The deposit payment is applied in the logic and saved; only then is the real-time
        // deposit info refreshed for the request's shop and org, using DepositSourceOrderId.
        await OrderLogic.DepositPay(param);
        await SaveConsumptionLogic(OrderLogic, db, false);
        PosRealtimeManager.UpdateDepositOrderInfo(
                   ServiceContext.Current.RequestDataSource.ShopCode,
                   ServiceContext.Current.RequestDataSource.OrgId,
                   db,
                   param.DepositSourceOrderId);

    }
    /// <summary>
    /// 消费押金全退
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    public async Task DepositFullRefund(DepositFullRefundParamVModel param)
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        // Same sequence as DepositPay: apply the refund in the logic, save, then refresh the
        // real-time deposit info.
        await OrderLogic.DepositFullRefund(param);
        await SaveConsumptionLogic(OrderLogic, db, false);
        PosRealtimeManager.UpdateDepositOrderInfo(
                    ServiceContext.Current.RequestDataSource.ShopCode,
                        ServiceContext.Current.RequestDataSource.OrgId,
                        db,
                        param.DepositSourceOrderId);
    }


    /// <summary>
    /// 押金退款并且转账
    /// </summary>
    /// <param name="list">转账金额参数</param>
    /// <returns></returns>
    public async Task DepositRefundAndTransfer(List<DepositFullRefundParamVModel> list)
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        // Shop code and org id are read once before the loop and reused for every element.
        var shopCode = ServiceContext.Current.RequestDataSource.ShopCode;
        var orgId = ServiceContext.Current.RequestDataSource.OrgId;
        // Each element is processed in list order with its own refund, save and real-time refresh,
        // so N elements cause N logic saves; an empty list does nothing.
        foreach (var param in list)
        {

            await OrderLogic.DepositFullRefund(param);
            await SaveConsumptionLogic(OrderLogic, db, false);
            var depositSourceOrderId = param.DepositSourceOrderId;
            PosRealtimeManager.UpdateDepositOrderInfo(shopCode, orgId, db, depositSourceOrderId);
        }
    }

    /// <summary>
    /// 消费押金转消费单
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    public async Task DepositChangeConsumption(DepositChangeConsumptionParamVModel param)
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        // The conversion is applied in the logic and saved unconditionally.
        await OrderLogic.DepositChangeConsumption(param);
        await SaveConsumptionLogic(OrderLogic, db, false);
    }
    /// <summary>
    /// 补打消费明细账小票
    /// </summary>
    /// <returns></returns>
    public async Task RepairPrintTableBill()
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        // Reprinting only calls the logic; no save follows.
        await OrderLogic.RepairPrintTableBill();
    }
    /// <summary>
    /// 补打厨房档口小票
    /// </summary>
    /// <param name="itemKeys">菜行项目Key集合</param>
    /// <param name="printSingleBill">打印单菜小票</param>
    /// <param name="printTotalBill">打印整单菜品小票</param>
    /// <returns></returns>
    public async Task RepairPrintKitBill(List<string> itemKeys, bool printSingleBill, bool printTotalBill)
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        // Forwards the item keys and both print switches to the logic; nothing is persisted here.
        await OrderLogic.RepairPrintKitBill(itemKeys, printSingleBill, printTotalBill);
    }
    /// <summary>
    /// 获取打印需要的菜品数据
    /// </summary>
    /// <param name="itemKeys">菜行项目Key集合</param>
    /// <param name="orderModel">订单模型</param>
    /// <returns></returns>
    public async static Task<List<OrderItemData>> GetPrintOrderItems(List<string> itemKeys, OrderModel orderModel)
    {
        // Static helper that works only from the given item keys and order model; it never touches
        // OrderLogic.
        var list = await ConsumptionLogic.GetPrintOrderItems(itemKeys, orderModel);
        return list;
    }
    /// <summary>
    /// 打印消费单预览
    /// </summary>
    /// <returns></returns>
    public async Task PrintPreviewBill(PrintPreviewBillParamVModel param)
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        // Asks the logic for the preview print; nothing is saved afterwards.
        await OrderLogic.PrintPreviewBill();
    }

    /// <summary>
    /// 保存优惠券使用记录
    /// </summary>
    /// <param name="coupons">优惠券列表</param>
    /// <param name="db">数据库实例</param>
    /// <returns></returns>
    public async Task SaveCoupons(List<BaseCouponVModel> coupons, SqlSugarClient? db = null)
    {
        // The client, which may be null, is passed straight through to the logic.
        await OrderLogic.SaveCoupons(coupons, db);
    }

    /// <summary>
    /// 查询已经使用的优惠券
    /// </summary>
    /// <returns></returns>
    public Task<List<UseCouponParamVModel>> GetUsedCoupons()
    {
        // Reads through ExecuteAmountLogic; the static lambda captures nothing and ignores the db
        // argument, returning only the logic's used-coupon list.
        return ExecuteAmountLogic(static (logic, db) => logic.GetUsedCoupons(), true, null);
    }

    /// <summary>
    /// 使用优惠券
    /// </summary>
    /// <param name="coupons">优惠券列表</param>
    /// <returns></returns>
    public async Task UseCoupons(List<UseCouponParamVModel> coupons)
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        // Coupons are occupied against the logic before the save that recalculates the order
        // amounts.
        var occupy = await OccupyCoupons(OrderLogic, coupons);
        try
        {
            //到倒会让订单金额自动重算， 进而去更新优惠券已使用状态
            await SaveConsumptionLogic(OrderLogic, db, true);
        }
        finally
        {
            // The finally block runs whether or not the save throws, so the used coupons are
            // re-queried on both paths.
            var model = await OrderLogic.GetUsedCoupons();
        }
    }

    /// <summary>
    /// 订单预结,包括优惠券使用、自动抹零、预约单自动筛选
    /// </summary>
    /// <param name="param">预结参数</param>
    public async Task OrderPreSettle(OrderPreSettleParam param)
    {
        // Everything, including coupon use and rounding, is left to PreSettleOrder; this method
        // does no save of its own.
        await PreSettleOrder(OrderLogic, param);
    }
    /// <summary>
    /// 打印预结账单
    /// </summary>
    public async Task PrintPreSettleBill()
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        // Pre-settles the logic first and saves afterwards; reversing the two would save the state
        // from before pre-settlement.
        await PreSettle(OrderLogic);
        await SaveConsumptionLogic(OrderLogic, db, false);
    }
    /// <summary>
    /// 订单修改
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    public async Task ChangeOrderTable(ChangeOrderTableParamVModel param)
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        //订单换台
        await OrderLogic.ChangeOrderTable(param);
        // A table change writes only through SaveConsumption, gated by HasChanged; the logic save
        // is not called here.
        if ((ConsumptionSaveTrigger.HasChanged & OrderLogic.SaveTrigger) != 0)
        {
            await SaveConsumption(OrderLogic, db);
        }
    }

    /// <summary>
    /// 合并订单
    /// </summary>
    /// <param name="param">合并订单参数</param>
    public async Task MergeOrder(MergeOrderParamVModel param)
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        // Same HasChanged gate and consumption-only save as ChangeOrderTable.
        await OrderLogic.MergeOrder(param);
        if ((ConsumptionSaveTrigger.HasChanged & OrderLogic.SaveTrigger) != 0)
        {
            await SaveConsumption(OrderLogic, db);
        }
    }
    /// <summary>
    /// 并台
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    public async static Task<long> GroupOrders(GroupOrdersParamVModel param, SqlSugarClient? dbTran = null)
    {
        // JoinTableLogic builds the grouped consumption, and the returned value is that
        // consumption's Id.
        var db = dbTran ?? UnitOfWorkContext.Current.GetCurrentIocDbClient();
        var logic = await JoinTableLogic.GroupTable(param, db);
        return logic.Consumption.Id;
    }
    /// <summary>
    /// 移除群组订单
    /// </summary>
    /// <param name="consumptionId">消费id</param>
    /// <param name="orderIds">订单列表</param>
    /// <param name="checkRemoveMainOrder">是否检查移除主订单</param>
    /// <param name="dbTran"></param>
    public async static Task RemoveGroupOrder(long consumptionId, List<long> orderIds, bool checkRemoveMainOrder = true, SqlSugarClient? dbTran = null)
    {
        // Ids of zero or below are rejected with error code 900 before any database access.
        if (consumptionId <= 0) throw new RMSException(900, "参数消费单号格式无效");
        var db = dbTran ?? UnitOfWorkContext.Current.GetCurrentIocDbClient();
        var op = ServiceContext.Current.RequestOperator;
        // Loads the consumption by primary key.
        var consumption = await db.Queryable<PosConsumptionInfo>()
            .InSingleAsync(consumptionId);
        // A fresh logic object is built for this consumption instead of OrderLogic, and its data
        // is initialised before any orders are looked up.
        var logic = new ConsumptionLogic(consumption);

        await logic.InitDataForLazyLoad(db);
        // Ids that GetOrder cannot resolve are dropped; e.g. [1, 2, 99] with 99 unknown leaves two
        // orders.
        var orders = orderIds.Select(logic.GetOrder).Where(static w => w != null).ToList();
        // The requesting operator is set on the logic before the orders are removed.
        logic.SetCreatedOperator(op.OperatorId, op.OperatorName);
        //并台才可以分单
        if (logic.People.GroupId <= 0) throw new RMSException("当前消费中未发现并台记录,无法分单");
        // A false result raises an error; otherwise the GroupOrdered bit gates two saves, the
        // logic first and then the consumption.
        var rm = logic.RemoveGroupTableOrders(db, orders, checkRemoveMainOrder);
        if (rm == false) throw new RMSException("无需要移除的订单,请检查参数");
        else if ((ConsumptionSaveTrigger.GroupOrdered & logic.SaveTrigger) != 0)
        {
            await SaveConsumptionLogic(logic, db, false);

            await SaveConsumption(logic, db);
        }
    }

    /// <summary>
    /// 追加并台订单
    /// </summary>
    /// <param name="param">并台参数</param>
    /// <param name="dbTran"></param>
    public async static Task AddGroupOrders(GroupAddOrdersParamVModel param, SqlSugarClient? dbTran = null)
    {
        var db = dbTran ?? UnitOfWorkContext.Current.GetCurrentIocDbClient();
        // Appending is left entirely to JoinTableLogic, using the given or the unit-of-work
        // client.
        await JoinTableLogic.AppendTable(param, db);
    }
    /// <summary>
    /// 设置赠菜前操作范围:用于重新赠菜时判断哪些订单不能操作
    /// </summary>
    /// <param name="orderIds"></param>
    /// <returns></returns>
    public async Task SetGroupSaveOrderDishRange(List<long> orderIds)
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();

        // Only records the range in the logic; nothing is persisted here.
        await OrderLogic.SetGroupSaveOrderDishRange(orderIds);
    }
    /// <summary>
    /// 修改订单基础信息
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    public async Task StandartChangeOrderInfo(StandartChangeOrderInfoParamVModel param)
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        // Persisted through SaveConsumption only when the logic sets HasChanged.
        await OrderLogic.StandartChangeOrderInfo(param);
        if ((ConsumptionSaveTrigger.HasChanged & OrderLogic.SaveTrigger) != 0)
        {
            await SaveConsumption(OrderLogic, db);
        }
    }
    /// <summary>
    /// 打印订单通知
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    public async Task PrintOrderKitNote(PrintOrderKitNoticeParamVModel param)
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        // Sends the order note to print; no save follows.
        await OrderLogic.PrintOrderKitNote(param);
    }
    /// <summary>
    /// 打印菜品通知
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    public async Task PrintItemKitNote(PrintItemKitNoticeParamVModel param)
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        // Sends the item note to print; no save follows.
        await OrderLogic.PrintItemKitNote(param);
    }
    /// <summary>
    /// 计算菜品最优促销信息
    /// <para>仅用于点菜界面预览用，实际结账时请按正常结账流程</para>
    /// </summary>
    /// <param name="listDishes">菜品列表</param>
    public void CalcDishesPromoInfo(List<DishPriceModel> listDishes)
    {
        // SnowFlakeUtil.GetId is passed as the id generator, together with holiday start dates
        // truncated to midnight; the calculation writes nothing to the database.
        BusinessHelper.CalcDishesPromoInfo(OrderLogic, SnowFlakeUtil.GetId, DataCache.Instance.Holidays.Select(static w => w.Start.Date).ToList(), listDishes);
    }
    /// <summary>
    /// 清除自动抹零优惠
    /// </summary>
    public async Task ClearAutoRoundOffPromo()
    {
        // Clears the promo in the logic only; no client is taken and nothing is saved.
        await OrderLogic.ClearAutoRoundOffPromo();
    }
    /// <summary>
    /// 手动抹零
    /// </summary>
    /// <param name="param"></param>
    public async Task ManualRoundoff(ManualRoundoffParamVModel param)
    {
        var db = UnitOfWorkContext.Current.GetCurrentIocDbClient();
        // The manual round-off is applied in the logic and always saved.
        await OrderLogic.ManualRoundoff(param);
        await SaveConsumptionLogic(OrderLogic, db, false);
    }
}
