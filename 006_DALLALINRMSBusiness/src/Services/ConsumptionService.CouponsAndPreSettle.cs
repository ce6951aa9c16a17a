/*
 * Implements three steps that change a loaded ConsumptionLogic and persist it through the shared
 * SqlSugarClient: applying coupons, toggling pre-settlement, and moving the main order to another
 * table. Each step first mutates the logic in memory, then writes it with SaveLogicAsync or with
 * OrderBusiness.UpdateAsync limited to named columns, and then records an operation log. Changing
 * the table also queues two print tickets and saves their records at the end.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Exceptions;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.Print;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services;

public partial class ConsumptionService
{
    /// <summary>
    /// 使用票券
    /// </summary>
    /// <param name="coupons"></param>
    /// <param name="logic"></param>
    /// <param name="db"></param>
    /// <returns></returns>
    private async Task UseCouponsAsync(List<UseCouponParamVModel> coupons, ConsumptionLogic logic, SqlSugarClient db)
    {
        // Every requested coupon id is matched against logic.MemberCoupons before anything is
        // occupied, so an unknown id throws while nothing has been changed yet.
        List<PromoBaseVModel> usedCoupons = new List<PromoBaseVModel>();
        if (!coupons.IsNullOrEmpty())
        {
            foreach (UseCouponParamVModel coupon in coupons)
            {
                PromoBaseVModel promo = logic.MemberCoupons.FirstOrDefault(x => x.Id == coupon.CouponId);
                if (promo == null)
                {
                    throw new DALLALIN.RMS.Common.Exceptions.MessageException("是使用的票券不存在");
                }
                usedCoupons.Add(promo);
            }
        }
        // A null coupon list is passed on as an empty list, so OccupyCouponsAsync always receives
        // a list.
        await OccupyCouponsAsync(logic, coupons ?? new List<UseCouponParamVModel>());
        // Amounts are recalculated after the coupons are occupied and before logging and saving,
        // so the saved state includes the coupons.
        logic.CalcConsumptionAmount(false, false, false, false);
        // For matched coupons named "A" and "B" this gives "A、B"; with no coupons it is an empty
        // string.
        string couponNames = string.Join("、", usedCoupons.Select(x => x.Name));
        await SaveOrderOperationLogByConsumption(db, LogOperationType.使用票券, logic, couponNames);
        await SaveLogicAsync(logic, _orderLogic, db);
    }

    /// <summary>
    /// 预结账/取消预结
    /// </summary>
    /// <param name="param"></param>
    /// <param name="logic"></param>
    /// <param name="db"></param>
    /// <returns></returns>
    private async Task PreSettleAsync(OrderPreSettleParam param, ConsumptionLogic logic, SqlSugarClient db)
    {
        OrderBusiness orderBusiness = new OrderBusiness(db);
        // A consumption already in 预结 is switched back to 在吃, together with every one of its
        // orders, so a repeated call cancels the pre-settlement.
        if (logic.Consumption.ConsumptionStatus == DiningOrderStatus.预结)
        {
            logic.Consumption.ConsumptionStatus = DiningOrderStatus.在吃;
            // The conversion runs after the status change so that the converted entity carries the
            // new status; only the status column is updated.
            PosConsumptionInfo consumption = ConsumptionService.ConvertToConsumption(logic);
            foreach (OrderModel order in logic.Orders)
            {
                order.Order.OrderStatus = DiningOrderStatus.在吃;
            }
            List<PosOrderInfo> orders = ConsumptionService.ConvertToOrders(logic);
            await orderBusiness.UpdateAsync(consumption, "ConsumptionStatus").ConfigureAwait(continueOnCapturedContext: false);
            await orderBusiness.UpdateAsync(orders, "OrderStatus").ConfigureAwait(continueOnCapturedContext: false);
            await SaveOrderOperationLogByConsumption(db, LogOperationType.取消预结账, logic, "");
            // The cancel path returns here, so it skips the shopping-cart check and
            // RefreshConsumptionAsync.
            return;
        }
        if (logic.HasShopCartItem)
        {
            throw new DALLALIN.RMS.Common.Exceptions.MessageException("购物车存在商品，不能预结");
        }
        // The counters rise by one on each call to pre-settle, for example from 1 to 2, on the
        // consumption and on every order alike.
        logic.Consumption.PreBillCount++;
        logic.Consumption.PreBillPrintCount++;
        logic.Consumption.LastPreBillStaffId = param.OperatorId;
        logic.Consumption.LastPreBillStaff = param.OperatorName;
        logic.Consumption.LastPreBillTime = DateTime.Now;
        logic.Consumption.ConsumptionStatus = DiningOrderStatus.预结;
        PosConsumptionInfo posConsumptionInfo = ConsumptionService.ConvertToConsumption(logic);
        foreach (OrderModel order2 in logic.Orders)
        {
            order2.Order.PreBillCount++;
            order2.Order.PreBillPrintCount++;
            order2.Order.LastPreBillStaffId = param.OperatorId;
            order2.Order.LastPreBillStaff = param.OperatorName;
            // DateTime.Now is read again for each order, so these times can differ slightly from
            // the consumption's time.
            order2.Order.LastPreBillTime = DateTime.Now;
            order2.Order.OrderStatus = DiningOrderStatus.预结;
        }
        List<PosOrderInfo> preBillOrders = ConsumptionService.ConvertToOrders(logic);
        // Only the listed columns are written, so any other changes held in the logic are not
        // saved here.
        await orderBusiness.UpdateAsync(posConsumptionInfo, "PreBillCount", "PreBillPrintCount", "LastPreBillStaffId", "LastPreBillStaff", "LastPreBillTime", "ConsumptionStatus").ConfigureAwait(continueOnCapturedContext: false);
        await orderBusiness.UpdateAsync(preBillOrders, "PreBillCount", "PreBillPrintCount", "LastPreBillStaffId", "LastPreBillStaff", "LastPreBillTime", "OrderStatus").ConfigureAwait(continueOnCapturedContext: false);
        // The consumption is reloaded after both updates and before the log entry is written.
        await RefreshConsumptionAsync(logic, db);
        await SaveOrderOperationLogByConsumption(db, LogOperationType.预结, logic, "");
    }

    /// <summary>
    /// 更换桌台
    /// </summary>
    private async Task ChangeTableAsync(ChangeOrderTableParamVModel param, ConsumptionLogic logic, SqlSugarClient db)
    {
        OrderBusiness orderBusiness = new OrderBusiness(db);
        long aimTableId = param.TableId;
        BiDiningTableInfo tableById = DataCache.Instance.GetTableById(aimTableId);
        if (tableById == null)
        {
            throw new DALLALIN.RMS.Common.Exceptions.MessageException("转入桌台不存在");
        }
        // The move is refused when any PosOrderInfo on the target table matches these conditions.
        if (orderBusiness.Exists<PosOrderInfo>((PosOrderInfo t) => t.TableId == aimTableId && t.IsClearTable == 0 && t.OrderProperty == 1 && t.OrderStatus < 99))
        {
            throw new DALLALIN.RMS.Common.Exceptions.MessageException("转入桌台已被占用");
        }
        OrderData mainOrder = logic.MainOrder.Order;
        // The old table name is kept for the log message before it is overwritten below.
        string text = mainOrder.TableName;
        // The original table, floor and operator are stored in the order's extra data before the
        // table fields are replaced.
        mainOrder.RefreshExtra(new ChangeTableExtraVModel
        {
            OriTableId = mainOrder.TableId,
            OriTableName = mainOrder.TableName,
            OriFloorId = mainOrder.FloorId,
            OriFloorName = mainOrder.FloorName,
            OperatorId = param.OperatorId,
            OperatorName = param.OperatorName
        });
        mainOrder.TableId = tableById.DiningTableId;
        mainOrder.TableName = tableById.TableName;
        mainOrder.FloorId = tableById.FloorId;
        // The floor name becomes empty when the floor is not found in the cache.
        mainOrder.FloorName = DataCache.Instance.GetFloorById(tableById.FloorId)?.FloorName ?? "";
        mainOrder.DisplayTableName = tableById.TableName;
        // The consumption data is rebuilt after the table fields change and before the save.
        logic.InitConsumptionData();
        await SaveLogicAsync(logic, _orderLogic, db);
        // The log text reads, for example, "从 A1 换到 B2".
        await SaveOrderOperationLogByOrder(db, LogOperationType.更换桌台, logic, logic.MainOrder, "从 " + text + " 换到 " + tableById.TableName);
        PrintService printService = new PrintService();
        printService.OpertionOn = DateTime.Now;
        PrintOrderModel obj = new PrintOrderModel
        {
            OrderModel = logic.MainOrder.DeepClone(),
            Logic = logic.DeepClone()
        };
        // Deep clones give printing its own snapshot, so removing items with GoodsId <= 0 affects
        // only the printed copy, not the logic.
        obj.OrderModel.OrderItems.RemoveAll((OrderItemData x) => x.GoodsId <= 0);
        PrintOrderModel target = obj;
        await printService.AddTicketPrintTask(target, PrintTicketType.更换桌台, false, "", db, 0L, 0, false);
        await printService.AddTicketPrintTask(target, PrintTicketType.账单, false, "", db, 0L, 0, true);
        // Both print tasks are queued first, and their records are then saved in one batch.
        await printService.BatchSaveRecord(db);
    }
}
