/*
 * Operations on a ConsumptionLogic and the current shop cart (_shopCartInfo), all written through
 * the caller's SqlSugarClient: removing member-price promos, clearing the table, recording a
 * pre-bill print, recalculating, and hanging an order. Each method first changes the in-memory
 * logic or entities, then persists them through an OrderBusiness built on that same db.
 * Recalculation applies promos before computing amounts. Hanging an order stores the serialized
 * logic and then removes the cart row.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.Common;
using SqlSugar;
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        public async Task ClearMemberPromo(ConsumptionLogic logic, SqlSugarClient db)
        {
            // Only member-amount-discount promos are picked. If there are none, the method returns
            // without logging or recalculating.
            var promos = logic.ConsumptionPromos.Where(c => c.ActivityType == PromoActivityType.MemberAmountDiscount);
            if (promos.Any())
            {
                // When several such promos exist, only the first one's name goes into the log
                // text.
                var v = promos.FirstOrDefault().ActivityName;
                // Promos are removed before the log and the recalculation, so the new amounts no
                // longer include the member discount.
                logic.ClearPromoByActivityId(promos.Select(c => c.ActivityId).ToList());
                await SaveOrderOperationLogByConsumption(db, LogOperationType.CancelPromoMember, logic, "会员价促销：" + v, true);
                await CalcConsumptionAmount(logic, _orderLogic, db);
            }
        }

        /// <summary>
        /// 清台
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        public async Task ClearTable(ConsumptionLogic logic, SqlSugarClient db)
        {
            // The status is reset only on the in-memory cart object. The cart record itself is
            // deleted at the end of the method.
            _shopCartInfo.StatusCode = 0;
            var orderBusinessService = new OrderBusiness(db);
            foreach (var orderModel in logic.Orders)
            {
                // Each order is copied into a PosOrderInfo so that the update below can write just
                // the IsClearTable column.
                var order = ObjectCopyUtil.CopyFrom<OrderData, PosOrderInfo>(orderModel.Order);
                order.IsClearTable = 1;
                await orderBusinessService.UpdateAsync(order, nameof(PosOrderInfo.IsClearTable)).ConfigureAwait(false);
            }

            await orderBusinessService.DeleteAsync(_shopCartInfo);
        }

        /// <summary>
        /// 预结单打印完,需调用本方法
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        /// <exception cref="MessageException"></exception>
        public async Task PreBillPrint(ConsumptionLogic logic, SqlSugarClient db)
        {
            // Printing is allowed only while the consumption is in PreBill status. Otherwise it
            // throws before any counter changes.
            if (logic.Consumption.ConsumptionStatus != DiningOrderStatus.PreBill)
            {
                throw new MessageException("当前未预结，无法打印");
            }
            var orderBusinessService = new OrderBusiness(db);
            // The counter is raised before ConvertToConsumption so the converted entity carries
            // the new value. For example, a count of 1 is saved as 2.
            logic.Consumption.PreBillPrintCount += 1;
            var consumption = ConvertToConsumption(logic);
            foreach (var orderData in logic.Orders)
            {
                // Every order's counter is raised the same way before ConvertToOrders runs.
                orderData.Order.PreBillPrintCount += 1;
            }
            var orders = ConvertToOrders(logic);

            // Only the PreBillPrintCount column is written, for the consumption and then for the
            // orders.
            await orderBusinessService.UpdateAsync(consumption, nameof(consumption.PreBillPrintCount)).ConfigureAwait(false);
            await orderBusinessService.UpdateAsync(orders, nameof(PosOrderInfo.PreBillPrintCount)).ConfigureAwait(false);
            await SaveOrderLog(logic, db).ConfigureAwait(false);
        }

        /// <summary>
        /// 保存消费单
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        public async Task SaveConsumption(ConsumptionLogic logic, SqlSugarClient db)
        {
            await SaveConsumption(logic, db, false);
        }

        /// <summary>
        /// 重新计算消费单
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        public async Task RecalculateConsumption(ConsumptionLogic logic, SqlSugarClient db)
        {
            // Promos are applied first so that both amount calculations see the current promo set.
            await ApplyConsumptionPromos(logic);
            logic.CalcConsumptionAmount(false, false, false, false);
            await CalcConsumptionAmount(logic, _orderLogic, db);
        }

        /// <summary>
        /// 挂单
        /// </summary>
        /// <param name="logic">订单逻辑</param>
        /// <param name="db">sqlsugar</param>
        /// <returns></returns>
        public async Task HangOrder(ConsumptionLogic logic, SqlSugarClient db)
        {
            //订单商品
            if (logic.OrderItems.IsNullOrEmpty())
            {
                throw new MessageException("没有商品,不能挂单");
            }
            // The lock is taken before the duplicate check, so the check, the insert and the cart
            // delete all run after it.
            LockBusiness.LockForSnackHangOrder(db);//全程锁
            var orderBusinessService = new OrderBusiness(db);

            // A duplicate matches the same cart id, or the same consumption id when that id is
            // positive. A ConsumptionId of 0 never matches on consumption.
            if (await orderBusinessService.ExistsAsync<PosHangOrderInfo>(t => t.CartId == _shopCartInfo.Id || (t.ConsumptionId > 0 && t.ConsumptionId == _shopCartInfo.ConsumptionId)))
                throw new MessageException("此订单已挂单！");

            var model = new PosHangOrderInfo
            {
                Id = SnowFlakeUtil.GetId(),
                CartId = _shopCartInfo.Id,
                ConsumptionId = _shopCartInfo.ConsumptionId,
                CreatedOn = RMSDateTime.Now,
                CreatedBy = ServiceContext.Current.User.StaffId,
                CreatedName = ServiceContext.Current.User.DisplayName,
                HangContent = ConsumptionLogic.SerializeAmountLogic(logic),
                HangType = 2,
                Remark = string.Empty,
                StatusCode = 1
            };

            // The hang record holds the whole serialized logic. The cart row is deleted only after
            // that record is created.
            orderBusinessService.Create(model);
            orderBusinessService.Delete<PosShopCartInfo>(t => t.Id == _shopCartInfo.Id);
        }
    }
}
