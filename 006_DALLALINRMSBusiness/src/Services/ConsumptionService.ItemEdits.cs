using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.Common;
using SqlSugar;
using System.Linq.Expressions;

namespace DALLALIN.RMS.Business.Services
{
    /// <summary>
    /// Provides business logic services for consumption-related operations, including order placement, cancellation,
    /// payment, and settlement.
    /// </summary>
    public partial class ConsumptionService
    {
        /// <summary>
        /// Cancels the return order item(s) for the specified group(s) where items have been canceled or refunded.
        /// </summary>
        /// <param name="groupUniKey">The unique identifier of the group for which to cancel the return order item. The group must have associated canceled or refunded dishes.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public async Task CancelReturnOrderItem(string groupUniKey)
            => await this.CancelReturnOrderItem([groupUniKey]);

        /// <summary>
        /// Cancels the return order items for the specified group unique keys.
        /// </summary>
        /// <param name="groupUniKeys">A list of unique keys identifying the groups whose return order items are to be canceled. The list must not be
        /// empty and all keys must be valid.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public async Task CancelReturnOrderItem(List<string> groupUniKeys)
            => await this.ExecuteAmountLogic(async (logic, _) =>
            {
                // Every key in the list is handled in one ExecuteAmountLogic call, so the
                // single-key overload above goes through the same path.
                await logic.CancelReturnOrderItemByGroups(groupUniKeys);
            });

        /// <summary>
        /// 取消订单并指定是否逻辑删除。
        /// </summary>
        /// <param name="consumptionId">消费流水 ID。</param>
        /// <param name="canceledReason">取消原因。</param>
        /// <param name="delete">true 表示逻辑删除（StatusCode=0），false 表示取消订单但保留记录（StatusCode=1）。</param>
        /// <param name="db">数据库连接。</param>
        /// <returns></returns>
        private static async Task DeleteOrderByConsumptionId(long consumptionId, string canceledReason, bool delete, SqlSugar.SqlSugarClient db)
        {
            // All reads and updates below go through this OrderBusiness built on the same db, so
            // they share the context's transaction.
            var orderBusiness = new OrderBusiness(db);

            // A unit of work is opened here and the changes only take effect when Commit runs
            // below. The IsNoTran check is passed in, so a transaction the caller already holds is
            // reused rather than replaced.
            using var context = db.CreateContext(db.Ado.IsNoTran());

            // A missing consumption record is not an error: the header update is skipped, but the
            // orders that carry this ConsumptionId are still cancelled.
            var consumption = await orderBusiness.GetByIdAsync<PosConsumptionInfo>(consumptionId);
            if (consumption != null)
            {
                consumption.CancelReason = canceledReason;
                consumption.ConsumptionStatus = (int)ConsumptionStatus.Canceled;
                // StatusCode 0 is the logical delete and 1 keeps the record visible. Consumption
                // and orders get the same value, so a bill and its lines never disagree on being
                // deleted.
                consumption.StatusCode = delete ? 0 : 1;
                // Only the named columns are written, so other fields of the loaded row are left
                // as they are in the database.
                orderBusiness.Update(consumption, "CancelReason,ConsumptionStatus,StatusCode");
            }

            // Every order row with this ConsumptionId is cancelled, whatever its current status.
            // An empty result leaves only the consumption change.
            foreach (var order in orderBusiness.Query<PosOrderInfo>(x => x.ConsumptionId == consumptionId))
            {
                order.CancelReason = canceledReason;
                order.OrderStatus = (int)OrderStatus.Canceled;
                order.StatusCode = delete ? 0 : 1;
                // Cancelled orders are also marked as table-cleared, so the table does not stay
                // occupied by a bill that no longer counts.
                order.IsClearTable = (int)TableClearStatus.Clear;
                orderBusiness.Update(order, "CancelReason,OrderStatus,StatusCode,IsClearTable");
            }

            // If anything above throws, Commit is never reached and none of the updates are kept.
            context.Commit();
        }

        /// <summary>
        /// 用于修改标记支付折损操作
        /// </summary>
        /// <param name="pay"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task CashPay(BiPaymentPatternInfo pay, CashPayParamVModel param)
            => await this.ExecuteAmountLogic(async (logic, _) =>
            {
                // The supplied logic instance is not used here; ChangeOrderPayModel runs on this
                // service. The extra true argument passed to ExecuteAmountLogic is the same as for
                // the lookup and move actions.
                await this.ChangeOrderPayModel(pay, param);
            }, true);


        /// <summary>
        /// 修改菜品价格
        /// </summary>
        /// <param name="groupUniFlag"></param>
        /// <param name="priceExtra"></param>
        /// <returns></returns>
        public async Task ChangePrice(string groupUniFlag, ChangePriceExtraVModel priceExtra)
            => await this.ExecuteAmountLogic(async (logic, _) =>
            {
                // This call goes through the oLogic field, not the logic instance handed in by
                // ExecuteAmountLogic as the other actions use.
                await this.oLogic.ChangeOrderPriceAmount(groupUniFlag, priceExtra);
            });

        /// <summary>
        /// 获取订单数据组, 已含菜品的明细数据列表
        /// </summary>
        /// <param name="itemGroupUniFlag"></param>
        /// <param name="type"></param>
        /// <param name="feedingGroupUniFlag"></param>
        /// <returns></returns>
        public async Task<List<OrderItemData>> GetOrderItemDataGroup(string itemGroupUniFlag, int type, string feedingGroupUniFlag = "", DishMustRequestExtraVModel? mustRequestExtraVm = null)
            => await this.ExecuteAmountLogic(async (logic, _) =>
            {
                // The group wrapper is unwrapped and only its Datas list is returned to the
                // caller. feedingGroupUniFlag defaults to an empty string and mustRequestExtraVm
                // to null when not given.
                var groupDatas = await logic.GetOrderItemDataGroup(itemGroupUniFlag, type, feedingGroupUniFlag, mustRequestExtraVm);
                return groupDatas.Datas;

            }, true);


        /// <summary>
        /// 修改规格数据
        /// </summary>
        /// <param name="groupUniFlag"></param>
        /// <param name="specVModel"></param>
        /// <returns></returns>
        public async Task ChangeOrderItemSpec(string groupUniFlag, ChangeOrderItemSpecParamVModel specVModel)
            => await this.ExecuteAmountLogic(async (logic, _) =>
            {
                await logic.ChangeOrderItemSpec(groupUniFlag, specVModel);
            });

        /// <summary>
        /// 解除致套
        /// </summary>
        /// <param name="packageGroupUniFlag"></param>
        /// <param name="packageItems"></param>
        /// <returns></returns>
        public async Task CancelPackage(string packageGroupUniFlag, List<OrderItemData> packageItems)
            => await this.ExecuteAmountLogic(async (logic, _) =>
            {
                await logic.CancelPackage(packageGroupUniFlag, packageItems);
            });

        /// <summary>
        /// 组转菜品
        /// </summary>
        /// <param name="uniKeys"></param>
        /// <param name="staff"></param>
        /// <returns></returns>
        public async Task GroupTransferDish(List<string> uniKeys, BiStaffInfo staff)
            => await this.ExecuteAmountLogic(async (logic, _) =>
            {
                await logic.GroupTransferDish(uniKeys, staff);
            }, true);

        /// <summary>
        /// 反结账
        /// </summary>
        /// <param name="feeId"></param>
        /// <param name="beginTime"></param>
        /// <returns></returns>
        public async Task ReUnsettled(long feeId, DateTime beginTime)
            => await this.ExecuteAmountLogic(async (logic, _) =>
            {
                await logic.ReUnsettled(feeId, beginTime);
            }, true);

        /// <summary>
        /// 修改桌台
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task ChangeTable(ChangeOrderTableParamVModel param)
            => await this.ExecuteAmountLogic(async (logic, _) =>
            {
                await logic.ChangeTable(param);
            }, true);
    }
}
