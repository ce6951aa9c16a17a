/*
 * Applies dish-exchange and times tickets to a settlement. It marks matching order dishes as free,
 * saves the changes, and records the freed value as the ticket's payment amount. UseTicketPayment
 * handles the case where a manual reduction exists: it first trials the exchange on a clone and
 * rejects a ticket whose dishes would leave too little payable. It then calls ApplyWxTicket or the
 * snack variant, stores the amount on the payment item and payment record, and reloads the order.
 * ReUseExchangeDishTicket recomputes used system voucher payments, either by summing dishes
 * already tagged with the ticket id or by reapplying the ticket. The two static helpers narrow a
 * dish list by a ticket's allow and exclude conditions.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    ///  消费结算
    /// </summary>
    public partial class ConsumptionSettle : ConsumptionBase, ICloneable
    {
        /// <summary>
        /// Only exchange-dish and times tickets are handled; any other item returns without
        /// changes. forceUse skips the manual-reduction check below, and groupon payments skip it
        /// as well.
        /// </summary>
        public void UseTicketPayment(IPaymentItem item, ConsumptionPaymentInfo paymentInfo, bool forceUse = false)
        {
            if (item.TicketPatternType != (int)DALLALIN.RMS.BusinessLogicCommon.Models.TicketPatternType.ExchangeDish &&
                item.TicketPatternType != (int)DALLALIN.RMS.BusinessLogicCommon.Models.TicketPatternType.TimesTicket) return;
            var ticket = item.TicketData;

            // A ticket with null or empty ExchangeDishes is left as is: no amount is set and no
            // record is written.
            if (ticket.ExchangeDishes != null && ticket.ExchangeDishes.Count > 0)
            {
                // When a manual reduction exists, the exchange is first tried on a clone to see
                // whether the reduction still fits in what is left to pay.
                if (Consumption.ManualCutMoney > 0)
                {
                    var cloneItem = (ConsumptionSettle)Clone();
                    // Candidates are top-level dishes that match an exchange dish by dish id and
                    // portion, are not yet free, have a positive real count and are not return
                    // rows.
                    var exchangeDishes = cloneItem.NotExistsPackageSubDishes.FindAll(o => ticket.ExchangeDishes.Exists(t => t.DishId == o.DishId && t.UnitId == o.DishPortionsId) && o.IsFreeDish == 0 && o.RealDishNum > 0 && o.ReturnOrderDishId == 0);
                    decimal dishAmount = 0.00M;
                    ticket.ExchangeDishes.ForEach(t =>
                    {
                        // Example: the ticket frees 3 of a dish. A row with 2 real portions is
                        // taken whole, leaving a count of 1, and the next row with 5 is cut down
                        // to 1 portion. Each handled row is marked free type 3, so the next Find
                        // skips it.
                        decimal count = t.DishNum;
                        while (count > 0)
                        {
                            var cutDish = exchangeDishes.Find(d => d.DishId == t.DishId && d.DishPortionsId == t.UnitId && d.IsFreeDish == 0);
                            // The loop stops when no matching row remains, so a ticket asking for
                            // more portions than were ordered frees only what exists.
                            if (cutDish == null) break;
                            var realCount = cutDish.RealDishNum;
                            var exchangeCount = count > realCount ? realCount : count;
                            // When the whole row is used, its price is set back to the original
                            // and its amount is recalculated over all of its real portions.
                            if (cutDish.RealDishNum == exchangeCount)
                            {
                                cutDish.SalePrice = cutDish.DishPriceOrg;
                                cutDish.IsFreeDish = 3;
                                OrderBiz.Instance.CalculateDishInfoAmount(cutDish);
                                dishAmount += cutDish.DishSaleAmount;
                            }
                            else
                            {
                                // For partial use, the trial row is reduced to the exchanged count
                                // with no returns, so its recalculated amount covers only those
                                // portions.
                                cutDish.DishNum = exchangeCount;
                                cutDish.DishReturnCount = 0;
                                cutDish.SalePrice = cutDish.DishPriceOrg;
                                cutDish.IsFreeDish = 3;
                                OrderBiz.Instance.CalculateDishInfoAmount(cutDish);
                                dishAmount += cutDish.DishSaleAmount;
                            }
                            if (exchangeCount == count) break;
                            count -= exchangeCount;
                        }
                        return;
                    });


                    // This fails when the manual reduction exceeds the payable total minus
                    // vouchers and the trial dish amount. Example: payable 100, vouchers 20 and
                    // trial dishes 30 leave 50, so a reduction of 60 throws and 50 passes.
                    if (!forceUse && cloneItem.Consumption.ManualCutMoney > cloneItem.TotalPayableAmountNotForManualCutAmount - cloneItem.VoucherAmount - dishAmount && !(item is GrouponPaymentItem))
                    {
                        throw new MessageException("因对应的商品已被减免或部分减免，当前票券不可用，可手工取消减免！");
                    }
                }


                // Repricing uses the member card and the table's dining type, and it is passed on
                // so that added and updated rows get refetched prices before saving.
                var re = new ReFetchDishPrice(MemberCardInfo, MainOrder.Table.DiningTableTypeId, true);
                decimal amount = 0.00M;
                // Snack mode goes to ApplyWxTicketForSnack; otherwise ApplyWxTicket runs inside
                // its own transaction.
                if (Mode == SettleMode.SnackDining)
                {
                    amount = ApplyWxTicketForSnack(ticket, Dishes, re);
                }
                else
                {
                    amount = ApplyWxTicket(ticket, Dishes, true, re);
                }

                // The freed dish value becomes both the face value and the amount of the payment
                // item.
                item.FaceAmount = amount;
                item.Amount = amount;
                // The voucher and groupon item types compute sale income, which is then copied
                // onto the payment record. Other item types keep whatever SaleIncome they already
                // hold.
                if (ticket.Pattern == (int)DALLALIN.RMS.BusinessLogicCommon.Models.TicketPatternType.ExchangeDish || ticket.Pattern == (int)DALLALIN.RMS.BusinessLogicCommon.Models.TicketPatternType.TimesTicket)
                {
                    if (item is VoucherPaymentItem)
                    {
                        ((VoucherPaymentItem)item).CalcSaleIncome();
                    }
                    else if (item is GrouponPaymentItem)
                    {
                        ((GrouponPaymentItem)item).CalcSaleIncome();
                    }

                    paymentInfo.SaleIncome = item.SaleIncome;
                }

                paymentInfo.ActuallyPayMoney = amount;
                paymentInfo.PaymentMoney = amount;
                // The record is saved before InitOrder reloads the order by id, so the in-memory
                // settlement picks up the freed dishes and the new totals.
                ConsumptionPaymentBiz.Instance.UpdateConsumptionPayment(paymentInfo);
                InitOrder(MainOrder.Order.OrderId);
            }
        }

        /// <summary>
        /// 重新使用换菜票
        /// </summary>
        public void ReUseExchangeDishTicket()
        {
            var paymentList = UsedPaymentItems.FindAll(o => o.PatternType == PaymentPatternType.Voucher && (o.PatternInfo.IsSystem == 1));
            if (paymentList != null && paymentList.Count > 0)
            {
                // Payments without loaded ticket data are gathered by id so they can be fetched in
                // one proxy call; null results are dropped.
                List<uint> ticketIdList = new List<uint>();
                List<TickPaymentModel> tickets = new List<TickPaymentModel>();
                foreach (var payment in paymentList)
                {
                    if (payment.TicketData == null)
                    {
                        ticketIdList.Add((uint)payment.TicketId);
                    }
                    else
                    {
                        tickets.Add(payment.TicketData);
                    }
                }
                if (ticketIdList.Count > 0)
                {
                    ROMTicketProxy.Instance.GetTickPaymentModels(ticketIdList).ForEach(o =>
                    {
                        if (o != null)
                            tickets.Add(o);
                        return;
                    });
                }

                foreach (var ticket in paymentList)
                {
                    // A payment is skipped if its ticket was not found, or if the ticket's pattern
                    // is not exchange-dish, times or exchange-money.
                    var ticketInfo = tickets.Find(o => o.TicketId == ticket.TicketId);
                    if (ticketInfo == null || ticketInfo == null) continue;
                    if (ticketInfo.Pattern != (int)DALLALIN.RMS.BusinessLogicCommon.Models.TicketPatternType.ExchangeDish && ticketInfo.Pattern != (int)DALLALIN.RMS.BusinessLogicCommon.Models.TicketPatternType.TimesTicket &&
                        ticketInfo.Pattern != (int)DALLALIN.RMS.BusinessLogicCommon.Models.TicketPatternType.ExchangeMoney) continue;
                    // Dishes are reloaded from storage inside the loop, so writes made for an
                    // earlier payment are seen by later ones.
                    var dishes = new List<OrderDishViewModel>();
                    foreach (var id in Orders.Select(o => o.Order.OrderId))
                    {
                        dishes.AddRange(OrderBiz.Instance.GetOrderDishesByOrderId(id));
                    }

                    var paymentInfo = new ConsumptionPaymentInfo { PaymentId = ticket.PaymentId };
                    // If stored dishes already carry this ticket id as CouponOfferId, the amount
                    // is the sum of those dishes' sale amounts, excluding DishProperty 2 rows.
                    // Only the two money fields are updated.
                    if (dishes.Exists(o => o.CouponOfferId == ticket.TicketId))
                    {
                        paymentInfo.ActuallyPayMoney = paymentInfo.PaymentMoney = dishes.FindAll(o=>o.DishProperty != 2).Where(o => o.CouponOfferId == ticket.TicketId).Sum(o => o.DishSaleAmount);
                        ConsumptionPaymentBiz.Instance.UpdateConsumptionPayment(paymentInfo,"ActuallyPayMoney,PaymentMoney");
                    }
                    else if (Mode == SettleMode.SnackDining && Dishes.Exists(o => o.CouponOfferId == ticket.TicketId))
                    {
                        // In snack mode, when no stored dish is tagged, the in-memory Dishes list
                        // is checked the same way.
                        paymentInfo.ActuallyPayMoney = paymentInfo.PaymentMoney = Dishes.FindAll(o => o.DishProperty != 2).Where(o => o.CouponOfferId == ticket.TicketId).Sum(o => o.DishSaleAmount);
                        ConsumptionPaymentBiz.Instance.UpdateConsumptionPayment(paymentInfo, "ActuallyPayMoney,PaymentMoney");
                    }
                    else
                    {
                        // Otherwise the ticket is applied afresh without repricing. ApplyWxTicket
                        // returns 0 for exchange-money tickets, so those payments get 0 in both
                        // fields.
                        paymentInfo.ActuallyPayMoney = paymentInfo.PaymentMoney = ApplyWxTicket(ticketInfo, Dishes, true, null);
                        // For exchange-dish and times tickets, the item's face value, amount and
                        // sale income are also refreshed, and SaleIncome is saved along with the
                        // two money fields.
                        if (ticketInfo.Pattern == (int)DALLALIN.RMS.BusinessLogicCommon.Models.TicketPatternType.ExchangeDish || ticketInfo.Pattern == (int)DALLALIN.RMS.BusinessLogicCommon.Models.TicketPatternType.TimesTicket)
                        {
                            ticket.FaceAmount = paymentInfo.PaymentMoney;
                            ticket.Amount = paymentInfo.PaymentMoney;
                            if (ticket is VoucherPaymentItem)
                            {
                                ((VoucherPaymentItem)ticket).CalcSaleIncome();
                            }
                            else if (ticket is GrouponPaymentItem)
                            {
                                ((GrouponPaymentItem)ticket).CalcSaleIncome();
                            }
                            paymentInfo.SaleIncome = ticket.SaleIncome;
                            ConsumptionPaymentBiz.Instance.UpdateConsumptionPayment(paymentInfo, "ActuallyPayMoney,PaymentMoney,SaleIncome");
                        }
                        else
                        {
                            ConsumptionPaymentBiz.Instance.UpdateConsumptionPayment(paymentInfo, "ActuallyPayMoney,PaymentMoney");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 去掉票券范围条件中排除的菜品（按菜类或菜品+份量）
        /// </summary>
        /// <param name="dishes">候选菜品，直接在其中移除</param>
        /// <param name="filters">票券可兑换菜品的范围条件</param>
        private static void ExchangeDishFilter(List<OrderDishViewModel> dishes, List<TicketExchangeDishFilter> filters)
        {
            // A null dish list, null filters or an empty filter list leave the dishes unchanged.
            if (dishes == null || filters == null || filters.Count == 0)
            {
                return;
            }
            var notAllowFilters = filters.FindAll(f => f.IsFiltered == 1);
            if (notAllowFilters.Count == 0)
            {
                return;
            }
            // A dish is removed if it matches any exclude filter. ItemType 1 matches the dish
            // type; ItemType 2 matches the dish id with any portion when UnitId is 0, or the same
            // portion otherwise. Example: ItemType 2, item 10, UnitId 0 removes every portion of
            // dish 10.
            dishes.RemoveAll(d => notAllowFilters.Exists(f => (f.ItemType == 1 && f.ItemId == d.DishTypeId)
                || (f.ItemType == 2 && f.ItemId == d.DishId && (f.UnitId == 0 || f.UnitId == d.DishPortionsId))));
        }

        /// <summary>
        /// 只留下票券范围条件允许的普通菜品（未赠送、未退完）；没有允许条件时只按普通菜品筛选
        /// </summary>
        /// <param name="dishes">候选菜品，直接在其中移除</param>
        /// <param name="filters">票券可兑换菜品的范围条件</param>
        private static void GetSpecifyNormalDish(List<OrderDishViewModel> dishes, List<TicketExchangeDishFilter> filters)
        {
            if (dishes == null)
            {
                return;
            }
            // Free dishes and fully returned dishes are removed even when there are no filters.
            dishes.RemoveAll(d => d.IsFreeDish != (int)IsFreeDishType.None || d.RealDishNum <= 0);
            var allowFilters = filters == null ? new List<TicketExchangeDishFilter>() : filters.FindAll(f => f.IsFiltered == 0);
            if (allowFilters.Count == 0)
            {
                return;
            }
            // When at least one allow filter exists, a dish stays only if some allow filter
            // matches it, using the same matching rules as ExchangeDishFilter.
            dishes.RemoveAll(d => !allowFilters.Exists(f => (f.ItemType == 1 && f.ItemId == d.DishTypeId)
                || (f.ItemType == 2 && f.ItemId == d.DishId && (f.UnitId == 0 || f.UnitId == d.DishPortionsId))));
        }

        /// <summary>
        /// Returns the saved sale amount of the rows this ticket made free. It returns 0 for other
        /// ticket patterns or an empty dish list. When enableTran is false, no transaction is begun
        /// here. When re is given, it reprices rows before they are saved.
        /// </summary>
        public static decimal ApplyWxTicket(TickPaymentModel ticket, List<OrderDishViewModel> dishes, bool enableTran, ReFetchDishPrice re = null)
        {
            #region 处理微信传过来的兑换菜品
            if (ticket.Pattern != (int)DALLALIN.RMS.BusinessLogicCommon.Models.TicketPatternType.ExchangeDish && ticket.Pattern != (int)DALLALIN.RMS.BusinessLogicCommon.Models.TicketPatternType.TimesTicket)
            {
                return 0.00M;
            }
            List<long> orderIds = dishes.Select(o => o.DiningOrderId).Distinct().ToList();
            if (orderIds == null || orderIds.Count == 0) return 0.00M;

            var updateDishes = new List<OrderDishViewModel>();
            var addDishes = new List<OrderDishViewModel>();
            var updateDishRequestes = new List<OrderDishRequestMappingInfo>();
            var deleteDishRequestes = new List<OrderDishRequestMappingInfo>();

            // With UseOneDish set, a single top-level dish is exchanged. Candidates are ordered by
            // highest original price, then by larger real count, and the first one that matches an
            // exchange dish by id and portion is freed. Example: matching dishes priced 38 and 20
            // mean the 38 one is freed.
            if (ticket.UseOneDish == 1)
            {
                var normalList = dishes.FindAll(o => !o.IsPackageDishChild && o.IsFreeDish == 0 && o.RealDishNum > 0);
                var normalItem = normalList.OrderByDescending(o => o.DishPriceOrg).ThenByDescending(o => o.RealDishNum).ThenBy(o => o.RealDishNum == 1).ToList();

                bool exChangeFlag = false;
                foreach (var dish in normalItem)
                {
                    foreach (var exchangeDish in ticket.ExchangeDishes)
                    {
                        if (dish.DishId == exchangeDish.DishId && dish.DishPortionsId == exchangeDish.UnitId)
                        {
                            // At most the smaller of the ordered count and the ticket's count is
                            // freed. Of the returned tuple, the first two lists are saved as
                            // updates, the third is inserted, and the last two are request
                            // mappings to update or to mark deleted.
                            var count = Math.Min(dish.DishNum, exchangeDish.DishNum);
                            var dishTuple = BusinessService.Instance.GetFreeDishes(dish.OrderDishId, dish.DiningOrderId, count, IsFreeDishType.TicketExchange, dishes);
                            if (dishTuple != null)
                            {
                                // Rows in the second and third lists are priced at their original
                                // price before saving.
                                dishTuple.Item2.ForEach(o => o.SalePrice = o.DishPriceOrg);
                                dishTuple.Item3.ForEach(o => o.SalePrice = o.DishPriceOrg);
                                updateDishes.AddRange(dishTuple.Item1);
                                updateDishes.AddRange(dishTuple.Item2);
                                addDishes.AddRange(dishTuple.Item3);
                                updateDishRequestes.AddRange(dishTuple.Item4);
                                deleteDishRequestes.AddRange(dishTuple.Item5);
                            }
                            // The flag is set even when GetFreeDishes returns null, so no other
                            // dish is tried.
                            exChangeFlag = true;
                            break;
                        }
                    }
                    if (exChangeFlag) break;
                }
            }
            else
            {
                var notExistsPackageSubDishes = dishes.FindAll(o => !o.IsPackageDishChild);
                ticket.ExchangeDishes.ForEach(o => ExchangeDishFilter(notExistsPackageSubDishes, o.Filters));
                ticket.ExchangeDishes.ForEach(o => GetSpecifyNormalDish(notExistsPackageSubDishes, o.Filters));
            }


            #endregion

            // New rows go to ConsumptionOrder.AddDishes grouped by order before the transaction
            // begins, and are then inserted one by one inside it.
            addDishes.GroupBy(d => d.DiningOrderId).ToList().ForEach(g =>
            {
                var order = new ConsumptionOrder(g.Key, false);
                order.AddDishes(g);
            });
            try
            {
                if (enableTran) DbUtil.DataManager.BeginTransaction();
                // Repricing runs before the insert and before amounts are recalculated, so stored
                // rows and totals use the refetched prices.
                if (re != null) re.ReFetch(ref addDishes);
                addDishes.ForEach(d => OrderBiz.Instance.AddOrderDish(d));
                if (updateDishRequestes.Count > 0)
                {
                    OrderBiz.Instance.UpdateOrderDishRequestMapping(updateDishRequestes);
                }
                if (deleteDishRequestes.Count > 0)
                {
                    // Deleted mappings are saved with StatusCode 0 through the same update call.
                    deleteDishRequestes.ForEach(o => o.StatusCode = 0);
                    OrderBiz.Instance.UpdateOrderDishRequestMapping(deleteDishRequestes);
                }
                if (re != null) re.ReFetch(ref updateDishes);
                updateDishes.ForEach(o => OrderBiz.Instance.CalculateDishInfoAmount(o));
                OrderBiz.Instance.UpdateOrderDish(updateDishes.Select(d => (OrderDishInfo)d).ToList());
                // Each affected order's total is recomputed after its dish rows have been written.
                orderIds.ForEach(id =>
                {
                    ConsumptionOrder.UpdateOrderAmount(id);
                });
                if (enableTran) DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception ex)
            {
                // On any failure, the transaction is rolled back if this method began it. The
                // original exception is logged and a generic BusinessException is thrown in its
                // place.
                if (enableTran) DbUtil.DataManager.RollbackTransaction();
                LogUtil.Error("使用票券错误", ex);
                throw new BusinessException("使用票券错误！");
            }
            // The ticket's value is read back from storage after saving: the rows this ticket made
            // free, leaving out return rows with DishProperty 2.
            var freeDishIds = updateDishes.Concat(addDishes).Where(o => o.IsFreeDish == (int)IsFreeDishType.TicketExchange).Select(o => o.OrderDishId).ToList();
            // If nothing was freed, freeDishIds is empty and the result is 0.
            return GetDishesFromDataBase(orderIds).FindAll(o => freeDishIds.Contains(o.OrderDishId) && !(o.DishProperty == 2 && o.ReturnOrderDishId > 0)).Sum(o => o.DishSaleAmount);
        }
    }
}
