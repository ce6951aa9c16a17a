/*
 * Writes to the database only what changed between two consumption snapshots. Both
 * ConsumptionLogic objects are flattened into entity lists, and each new entity is matched to its
 * old counterpart by Id. Entities whose AreEqual check fails are written through one OrderBusiness
 * with a per-type property list, in this order: consumption, deposits, orders, fees, dish items,
 * then pays. Afterwards it triggers consumption sync, reloads the consumption and, if one is
 * found, refreshes the shopping cart using newLogicOrigin.
 */
using SqlSugar;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.Common;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using DALLALIN.RMS.Print;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        /// <summary>
        /// Only entities in newLogic are visited, so rows that exist only in oldLogic are neither
        /// updated nor deleted here.
        /// </summary>
        public async Task SyncConsumptionNew(ConsumptionLogic newLogic, SqlSugarClient db, ConsumptionLogic oldLogic, ConsumptionLogic newLogicOrigin)
        {
            var newConsumption = newLogic.Consumption.CopyFrom<PosConsumptionInfo>();
            var oldConsumption = oldLogic.Consumption.CopyFrom<PosConsumptionInfo>();
            var newOrders = newLogic.Orders.Select(o => o.order).ToList();
            var oldOrders = oldLogic.Orders.Select(o => o.order).ToList();
            var newOrderFees = newLogic.OrderFees.Select(o => o.fee).ToList();
            var oldOrderFees = oldLogic.OrderFees.Select(o => o.fee).ToList();
            // Only items of type Dish are compared, so order items of any other type are never
            // written by this method.
            var newOrderItems = newLogic.OrderItems.Where(o => o.item.Type == PosOrderType.Dish).Select(o => o.item).ToList();
            var oldOrderItems = oldLogic.OrderItems.Where(o => o.item.Type == PosOrderType.Dish).Select(o => o.item).ToList();
            var newConsumptionPay = newLogic.Pays.Select(o => o.pay).ToList();
            var oldConsumptionPay = oldLogic.Pays.Select(o => o.pay).ToList();
            // Either side's deposit collection may be null; it becomes an empty list, so the loop
            // simply runs zero times or every lookup returns null.
            var oldConsumptionDeposits = oldLogic.ConsumptionDeposits?.Select(o => o.deposit).ToList() ?? new List<PosConsumptionDepositInfo>();
            var newConsumptionDeposits = newLogic.ConsumptionDeposits?.Select(o => o.deposit).ToList() ?? new List<PosConsumptionDepositInfo>();
            var orderBusiness = new OrderBusiness(db);

            #region 更新Consumption		
            // Only the properties named in ConsumptionDataProps are passed to the update, so
            // changes to any other property are not persisted here.
            if (!newConsumption.AreEqual(oldConsumption))
            {
                // The consumption is stamped with RMSDateTime.Now, whereas orders, fees, items and
                // pays below use DateTime.Now.
                newConsumption.ModifiedOn = RMSDateTime.Now;
                await orderBusiness.UpdateAsync<PosConsumptionInfo>(newConsumption,
                    OrderAmountLogic.ConsumptionLogic.ConsumptionDataProps).ConfigureAwait(false);
            }
            #endregion

            #region 更新ConsumptionDeposit	
            foreach (var deposit in newConsumptionDeposits)
            {
                // FirstOrDefault yields null when no old deposit has this Id, so whether a new
                // deposit is written depends on how AreEqual treats null. Deposits get no
                // ModifiedOn stamp.
                var oldDeposit = oldConsumptionDeposits.FirstOrDefault(o => o.Id == deposit.Id);
                if (!deposit.AreEqual(oldDeposit))
                {
                    await orderBusiness.UpdateAsync<PosConsumptionDepositInfo>(deposit,
                        OrderAmountLogic.ConsumptionLogic.ConsumptionDepositDataProps).ConfigureAwait(false);
                }
            }
            #endregion

            #region 更新Order
            foreach (var order in newOrders)
            {
                var oldOrder = oldOrders.FirstOrDefault(o => o.Id == order.Id);
                if (!order.AreEqual(oldOrder))
                {
                    order.ModifiedOn = DateTime.Now;
                    await orderBusiness.UpdateAsync<PosOrderInfo>(order,
                        OrderAmountLogic.ConsumptionLogic.OrderDataProps).ConfigureAwait(false);
                }
            }
            #endregion

            #region 更新OrderFee
            foreach (var fee in newOrderFees)
            {
                var oldFee = oldOrderFees.FirstOrDefault(o => o.Id == fee.Id);
                // Unlike the other loops, a fee with no old match is skipped, so only fees already
                // present in the old snapshot are updated.
                if (oldFee != null && !oldFee.AreEqual(fee))
                {
                    fee.ModifiedOn = DateTime.Now;
                    await orderBusiness.UpdateAsync<PosOrderFeeInfo>(fee,
                        OrderAmountLogic.ConsumptionLogic.OrderFeeDataProps).ConfigureAwait(false);
                }
            }
            #endregion

            #region 更新OrderItem
            // Changed dish items are gathered and sent in a single UpdateAsync call rather than
            // one call per item.
            var itemsToBeUpdate = new List<PosOrderDishInfo>();
            foreach (var newItem in newOrderItems)
            {
                var oldItem = oldOrderItems.FirstOrDefault(o => o.Id == newItem.Id);
                if (!newItem.AreEqual(oldItem))
                {
                    newItem.ModifiedOn = DateTime.Now;
                    itemsToBeUpdate.Add(newItem);
                }
            }
            // When no item changed, the batch update is not issued at all.
            if (!itemsToBeUpdate.IsNullOrEmpty())
            {
                await orderBusiness.UpdateAsync<PosOrderDishInfo>(itemsToBeUpdate,
                    OrderAmountLogic.ConsumptionLogic.OrderItemDataProps).ConfigureAwait(false);
            }
            #endregion

            #region 更新ConsumptionPay
            foreach (var newPay in newConsumptionPay)
            {
                var oldPay = oldConsumptionPay.FirstOrDefault(o => o.Id == newPay.Id);
                if (!newPay.AreEqual(oldPay))
                {
                    newPay.ModifiedOn = DateTime.Now;
                    await orderBusiness.UpdateAsync<PosConsumptionPayInfo>(newPay,
                        OrderAmountLogic.ConsumptionLogic.ConsumptionPayDataProps).ConfigureAwait(false);
                }
            }
            #endregion

            // This runs only after every update above has been awaited.
            await TriggerConsumptionSync(newConsumption, db).ConfigureAwait(false);
            // 获取订单最新消费
            var consumption = orderBusiness.GetConsumptionById(newConsumption.Id);
            // If the reload finds nothing, the cart is left unrefreshed.
            if (consumption != null)
            {
                // 强制购物车请求区域信息
                _shopCartInfo.StatusCode = 0;
                // The cart is refreshed from the reloaded consumption together with
                // newLogicOrigin, not newLogic.
                await RefreshShopCart(consumption, db, newLogicOrigin);
            }
        }
    }
}
