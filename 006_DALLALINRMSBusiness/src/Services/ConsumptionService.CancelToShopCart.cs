/*
 * Reopens a settled snack order and moves its items back into the requesting device's shop cart.
 * The order logic is loaded and must be settled and a snack order. The device's current cart must
 * have no items and no payment. The order and its first order row are then set back to open, and a
 * snapshot of the pre-change state is saved with a resettle record linked to it. Items are
 * restored to the cart, the device's old cart is removed, sync is triggered, item trace types are
 * changed and the operation is logged, all through one db client whose context is committed last.
 */
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.Common;
using SqlSugar;
using static DALLALIN.RMS.BusinessLogicCommon.Enums;
using static DALLALIN.RMS.LicenseManager.Tools.LicenseReadHelper;


namespace DALLALIN.RMS.Business.Services
{
    /// <summary>
    /// 消费消费服务类
    /// 提供账单的创建、查询、操作等核心功能
    /// </summary>
    public partial class ConsumptionService
    {
        /// <summary>
        /// 将已经结账的订单重新结账
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static async Task CancelOrderToShopCart(BusinessParams.ConsumptionReSettleParamVModel param)
        {
            // The order logic is rebuilt from the stored consumption id; a missing order and any
            // status other than Settled are rejected alike.
            var consumption =
                await ConsumptionService.CreateConsumptionLogicByConsumptionId(param.ConsumptionId);
            if (consumption == null ||
                !(consumption.Consumption.ConsumptionStatus ==
                  DiningOrderStatus.Settled))
            {
                throw new MessageException("订单参数错误");
            }

            if (consumption.Consumption.OrderProperty != OrderPropertyType.SnackOrder)
            {
                throw new MessageException("当前订单非快餐订单");
            }
            // Cloned before any field changes, so the snapshot, the trace change and the business
            // date used below still reflect the settled state.
            var oldConsumption = consumption.DeepClone();

            var t = new OrderBusiness();
            SqlSugarClient db = t.GetDb();

            // The same db is passed to the helper calls below, so their writes go through this
            // context and are committed together at the end.
            using var batch = db.CreateContext(db.Ado.IsNoTran());


            // Loads the device's current snack cart on the same db, to check that it can be
            // replaced by the restored order.
            var oldConsumptinService = await OrderService.CreatePOSSnackSettle(param.DeviceSn, param.TerminalId, db, false);
            // The old cart is deleted after the restore, so any items in it would be lost.
            if (oldConsumptinService.OrderLogic.OrderItems.Count > 0)
            {
                throw new MessageException("当前设备订单存在商品，不允许操作！");
            }

            // A payment on the device's cart must be reversed first, because that cart is
            // discarded here.
            if (oldConsumptinService.OrderLogic.ExistsPay)
            {
                throw new MessageException("当前设备订单存在支付，请选撤销支付再操作！");
            }

            consumption.Consumption.ConsumptionStatus = DiningOrderStatus.Open;
            // Counts reopenings; a first resettle moves it from 0 to 1.
            consumption.Consumption.ResettleCount++;
            consumption.Consumption.LastResettleTime = RMSDateTime.Now;
            // The boolean request flag is stored as 1 or 0.
            consumption.Consumption.IsCrossDayResettle = param.IsCrossDayReSettle ? 1 : 0;

            //订单
            var consumptionItem = ConvertToConsumption(consumption);
            // The order is saved only after its status and resettle fields are set, so the stored
            // row shows it as open.
            consumptionItem.ModifiedOn = RMSDateTime.Now;
            await t.UpdateAsync(consumptionItem).ConfigureAwait(false);
            // Only the first converted order row is reopened; its resettle count is raised on its
            // own, apart from the consumption's.
            var order = ConvertToOrders(consumption).FirstOrDefault();
            order.ResettleCount++;
            order.OrderStatus = (int)OrderStatus.Open;
            order.ModifiedOn = RMSDateTime.Now;
            await t.UpdateAsync(order).ConfigureAwait(false);
            //reSettle
            var posConsumptionBizSnapshotInfo = new PosConsumptionBizSnapshotInfo()
            {
                Id = SnowFlakeUtil.GetId(),
                AuthId = param.AuthId,
                AuthName = param.AuthName,
                BizType = (int)ConsumptionBizSnapshotType.ReSttle,
                ConsumptionBusinessDate = oldConsumption.Consumption.BusinessDate,
                ConsumptionData = ConsumptionLogic.SerializeAmountLogic(oldConsumption),
                CreatedBy = param.OperatorId,
                CreatedName = param.OperatorName,
                CreatedOn = RMSDateTime.Now,
                CurrentBusinessDate = DataCache.Instance.CurrentBusinessDate,
                ReasonId = param.ReasonId,
                ReasonName = param.ReasonName,
                TerminalId = ServiceContext.Current?.RequestTerminal?.DeviceId ?? 0,
                TerminalName = ServiceContext.Current?.RequestTerminal?.Name ?? "",
                ConsumptionId = consumption.Consumption.Id,
                BizExtra = string.Empty
            };
            // The snapshot keeps the serialized pre-reopen order together with both its original
            // business date and the current one.
            await t.CreateAsync(posConsumptionBizSnapshotInfo).ConfigureAwait(false);
            // The resettle record reuses the snapshot's fields and points to it by SnapshotId.
            // Settle staff, time and IsSettled stay empty, minimum or zero until the order is
            // settled again.
            var posResettleConsumptionInfo = new PosResettleConsumptionInfo()
            {
                AuthorizerId = posConsumptionBizSnapshotInfo.AuthId,
                AuthorizerName = posConsumptionBizSnapshotInfo.AuthName,
                BusinessDate = posConsumptionBizSnapshotInfo.CurrentBusinessDate,
                ConsumptionId = posConsumptionBizSnapshotInfo.ConsumptionId,
                ConsumptionSerial = consumption.Consumption.SerialNumber,
                CreatedOn = posConsumptionBizSnapshotInfo.CreatedOn,
                Id = SnowFlakeUtil.GetId(),
                OperationTime = posConsumptionBizSnapshotInfo.CreatedOn,
                Reason = posConsumptionBizSnapshotInfo.ReasonName,
                ReasonId = posConsumptionBizSnapshotInfo.ReasonId,
                SettleStaffId = 0,
                SettleStaffName = "",
                SettleTime = Consts.RMS_MinDate,
                SnapshotId = posConsumptionBizSnapshotInfo.Id,
                IsSettled = 0,
                OperatorId = posConsumptionBizSnapshotInfo.CreatedBy,
                OperatorName = posConsumptionBizSnapshotInfo.CreatedName,
            };
            await t.CreateAsync(posResettleConsumptionInfo).ConfigureAwait(false);
            //将旧的订单放到shop购物车

            await RestoreOrderToShopCart(param.ConsumptionId, param.DeviceSn, param.TerminalId, db);

            // 删除购物车
            t.Delete<PosShopCartInfo>(t => t.Id == oldConsumptinService._shopCartInfo.Id);
            // If the replaced cart held a consumption, that consumption is released as well, with
            // a fixed reason text.
            if (oldConsumptinService._shopCartInfo.ConsumptionId > 0)
            {
                await ReleaseDeviceShopCartByConsumptionId(
                     oldConsumptinService._shopCartInfo.ConsumptionId,
                     "订单中心还原订单时作废占用设备购物车订单",
                     true,
                     db);
            }

            //通知Sync
            await TriggerConsumptionSync(consumptionItem, db).ConfigureAwait(false);

            // The old items and promos are passed with the original business date, not the current
            // one.
            await ConsumptionService.ChangeConsumptionTraceTypeOfOrderItems(oldConsumption.Consumption.BusinessDate,
                       oldConsumption.OrderItems, oldConsumption.ConsumptionPromos, db);
            // Records the resettle in the operation log with the chosen reason.
            await SaveOrderOperationLogByConsumption(db, LogOperationType.ReSettle, consumption, $"原因：{param.ReasonName}", true);
            // 提交事务
            batch.Commit();

        }
    }
}
