/*
 * Applies and cancels preferential pricing on a consumption's dish lines. Exchange-dish tickets
 * are applied by marking matching lines free through BusinessService.GetFreeDishes, and the free
 * sale amount is summed. A temporary member card is tried on a clone of the settlement, where
 * rules based on the payments decide whether the discount stays. Cancelling member or other
 * preferentials re-fetches each affected parent line with its package children and resets the
 * discount fields. It then writes saved lines inside an optional transaction and reloads the
 * orders and totals.
 */
using System;
using DALLALIN.RMS.BusinessLogicCommon;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using Evt.Framework.Common;
using DALLALIN.RMS.DTO.DataModel;
using System.Transactions;
using DALLALIN.RMS.Print;
using System.Windows.Forms;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;

namespace DALLALIN.RMS.Services
{
    public partial class ConsumptionSettle:ConsumptionBase,ICloneable
    {
        #region 计算赠送菜品类型使用
        /// <summary>
        /// 计算赠送菜品类型使用
        /// </summary>
        /// <param name="ticketModel"></param>
        /// <param name="dishes"></param>
        /// <param name="re"></param>
        /// <returns></returns>
        public static decimal ApplyWxTicketForSnack(TickPaymentModel ticketModel, List<OrderDishViewModel> dishes, ReFetchDishPrice re)
        {
            // 初始化变量
            if (dishes == null || dishes.Count == 0)
                return 0.00M;

            // All passed dishes are taken to belong to one order; the first line's DiningOrderId
            // is used both to reload dishes and to sum the final free amount.
            long orderId = dishes[0].DiningOrderId;


            // The ticket is deep-cloned because the multi-dish branch decrements each exchange
            // entry's DishNum; working on the copy leaves the caller's ticket quantities
            // unchanged.
            TickPaymentModel ticket = ticketModel.DeepCloneByEmit();
            // 只能选择一道菜
            if (ticket.UseOneDish == 1)
            {
                // Dish lines are reloaded from the order here, and these reloaded lines, not the
                // passed list, are filtered for the price refetch below.
                List<OrderDishViewModel> orderDishViewModels = BusinessService.Instance.GetOrderDishes(orderId, true);

                // 将赠送菜代码备份，这些代码不用于计算
                orderDishViewModels.ForEach((o) => { o.DishSerial += o.IsFreeDish == 1 ? "#" : ""; });

                // 按金额排序，取第一个
                List<OrderDishViewModel> displatDishes = dishes.FindAll(o => !o.IsPackageDishChild && o.IsFreeDish == 0).OrderByDescending(o => o.DishPriceOrg).ThenBy(o => o.RealDishNum).ToList();

                // Candidates are non-child lines that are not yet free, ordered by highest
                // original price and then smallest real quantity. For example, matching lines
                // priced 38 and 25 give the 38 line first.
                bool processed = false;
                // 依次处理
                foreach (OrderDishViewModel dish in displatDishes)
                {
                    // Each candidate is compared with every exchange entry; the first pair with
                    // equal dish id and unit id is the one made free.
                    foreach (TicketExchangeDishModel model in ticket.ExchangeDishes)
                    {
                        if (dish.DishId == model.DishId && dish.DishPortionsId == model.UnitId)
                        {
                            // For example, 3 ordered against a ticket entry for 1 frees 1, and 1
                            // ordered against an entry for 2 frees 1.
                            decimal sendNum = Math.Min(dish.DishNum, model.DishNum); // 赠送数量可能小于产品数量
                            
                            // 将赠送的免费菜更名
                            BusinessService.Instance.GetFreeDishes(Convert.ToInt64(dish.OrderDishId), Convert.ToInt64(dish.DiningOrderId), sendNum, IsFreeDishType.TicketExchange, dishes);
                            orderDishViewModels.ForEach((o) => { o.DishSerial += o.IsFreeDish == 1 ? "#" : ""; });


                            // 将赠送的菜刷新价格
                            if (re != null)
                            {
                                // 获取赠送的菜
                                List<OrderDishViewModel> freeDishes = orderDishViewModels.FindAll(m => m.IsFreeDish != 0);

                                // 重新计算价格
                                re.ReFetch(ref freeDishes);
                            }
                            // Setting processed before the inner break lets the outer loop stop
                            // too, so at most one dish line is made free in this mode.
                            processed = true;
                            break;
                        }
                    }
                    // The inner break only leaves the entry loop; this check ends the dish loop as
                    // well.
                    if (processed)
                    {
                        break;
                    }
                }
            }
            else
            {
                // 处理免费菜
                List<OrderDishViewModel> notExistsPackageSubDishes = dishes.FindAll(o => !o.IsPackageDishChild).OrderBy(o => o.RealDishNum).ToList();

                // Becomes true when at least one entry still has a matching line and a quantity
                // not yet fully freed.
                bool hasMatchedDish = false;
                // For each entry, the quantity already freed on matching lines is subtracted
                // first, so a repeated call frees only what is left; e.g. an entry for 2 with 1
                // already free leaves 1.
                foreach (TicketExchangeDishModel model in ticket.ExchangeDishes)
                {
                    // The total is taken only over non-child dish lines already made free that
                    // match this ticket entry.
                    decimal dishNum = notExistsPackageSubDishes.FindAll(o => o.IsFreeDish != 0 && MatchesExchangeEntry(o, model)).Sum(dish => dish.RealDishNum);
                    // An entry counts as matched when a dish, or one of a dish's single-dish
                    // relations, has the same dish id and unit id and the freed total differs from
                    // the entry's quantity.
                    if (dishNum != model.DishNum && notExistsPackageSubDishes.Exists(o => MatchesExchangeEntry(o, model)))
                    {
                        hasMatchedDish = true;
                    }
                    // After this, DishNum holds the remaining quantity; if more is already free
                    // than the entry allows it goes to zero or below, and the loop below then
                    // frees nothing for it because sendNum starts at 0.
                    model.DishNum -= dishNum;
                }

                // When no entry has anything left to free, or no line matches any entry, nothing
                // is changed and the free sale amount of the passed non-child lines is returned.
                if (!hasMatchedDish)
                {
                    return notExistsPackageSubDishes.FindAll(o => o.IsFreeDish != 0).Sum(o => o.DishSaleAmount);
                }

                // The remaining quantity of each entry is spread over its matching lines in
                // ascending RealDishNum order.
                ticket.ExchangeDishes.ForEach(model =>
                {
                    decimal sendNum = 0M;
                    notExistsPackageSubDishes.FindAll(o => MatchesExchangeEntry(o, model)).ForEach(o =>
                    {
                        if (sendNum < model.DishNum)
                        {
                            // num is the lesser of what remains and this line's DishNum; e.g. 3
                            // remaining over two lines of 2 frees 2 on the first and 1 on the
                            // second, then stops.
                            decimal num = model.DishNum - sendNum > o.DishNum ? o.DishNum : model.DishNum - sendNum;
                            sendNum += num;
                            // The passed dish list is handed to GetFreeDishes as well, and it is
                            // that list whose free lines are re-priced just below.
                            BusinessService.Instance.GetFreeDishes(Convert.ToInt64(o.OrderDishId), Convert.ToInt64(o.DiningOrderId), num, IsFreeDishType.TicketExchange, dishes);
                        }
                    });

                    // 将赠送的菜刷新价格
                    if (re != null)
                    {
                        // 获取赠送的菜
                        List<OrderDishViewModel> freeDishes = dishes.FindAll(m => m.IsFreeDish != 0);

                        // 重新计算价格
                        re.ReFetch(ref freeDishes);
                    }
                });
            }

            // 已经是赠送金额的菜，不能重新计算赠送金额
            return BusinessService.Instance.GetOrderDishes(orderId, true).FindAll(o => o.IsFreeDish != 0 && o.OrderDishStatus == 1).Sum(o => o.DishSaleAmount); ;
        }

        /// <summary>
        /// A dish line matches a ticket exchange entry when the line itself, or one of its
        /// single-dish relations, has the entry's dish id and unit id.
        /// </summary>
        private static bool MatchesExchangeEntry(OrderDishViewModel o, TicketExchangeDishModel model)
        {
            // The relation check calls Any on SingleDishRealtions, so every dish line passed in
            // needs that collection set.
            return (o.DishId == model.DishId && o.DishPortionsId == model.UnitId) || o.SingleDishRealtions.Any(relation => relation.DishId == model.DishId && relation.DishPortionsId == model.UnitId);
        }
        #endregion

        /// <summary>
        /// 重置组合优惠兑换菜品使用状况
        /// </summary>
        /// <param name="orderId"></param>
        public static void ReUseExchangeDishTicket(long orderId)
        {
            // Static entry point: it builds a settlement for the order and runs the instance
            // ReUseExchangeDishTicket on it.
            ConsumptionSettle prototype = new ConsumptionSettle(orderId);
            prototype.ReUseExchangeDishTicket();
        }


        /// <summary>
        /// Dish lines of each order are appended in the order the ids are given; an empty id list
        /// yields an empty list.
        /// </summary>
        private static List<OrderDishViewModel> GetDishesFromDataBase(List<long> orderIds)
        {
            List<OrderDishViewModel> dishes = new List<OrderDishViewModel>();
            orderIds.ForEach(orderId =>
            {
                dishes.AddRange(OrderBiz.Instance.GetOrderDishesByOrderId(orderId));
            });
            return dishes;
        }


        /// <summary>
        /// 获取指定菜品，若为套餐则获取套餐明细
        /// </summary>
        /// <param name="dish"></param>
        /// <returns></returns>
        private List<OrderDishInfo> GetPackageDishes(OrderDishInfo dish)
        {
            // The result always starts with the given line; for DishProperty 5, child lines found
            // in this instance's Dishes under its OrderDishId follow it.
            List<OrderDishInfo> result = new List<OrderDishInfo>();
            result.Add(dish);
            if (dish.DishProperty == 5)
            {
                result.AddRange(OrderDishExtend.GetPackageChildDishes(Dishes, dish.OrderDishId));
            }
            return result;
        }

        /// <summary>
        /// 检测是否有新的线上支付，（主要针对自助机）
        /// </summary>
        /// <returns></returns>
        public bool NeedRefreshOnlinePay()
        {
            // When the check is switched off, it returns false without querying payments.
            if (!NeedCheckOnlinePayStatus) return false;

            List<ConsumptionPaymentInfo> maps = ConsumptionPaymentBiz.Instance.GetByConsumptionId(Consumption.ConsumptionId, false);

            foreach (ConsumptionPaymentInfo map in maps)
            {
                // The first payment record flagged IsFromOnline whose PaymentId is absent from
                // UsedPaymentItems makes the method return true; otherwise the loop finishes and
                // false is returned.
                if (map.IsFromOnline == 1 && !this.UsedPaymentItems.Exists(o => o.PaymentId == map.PaymentId))
                {
                    //结账单中有线上支付信息，但后台没有找到支付方式。
                    //认为此消费存在一个未提醒的线上支付。
                    return true;
                }
            }


            return false;

        }

        /// <summary>
        /// 应用临时会员优惠
        /// </summary>
        /// <param name="preferentialMemberCard"></param>
        /// <param name="payMemberCard"></param>
        /// <param name="canUseMemberPreferential"></param>
        /// <returns></returns>
        public ConsumptionSettle ApplyTempMemberCard(MemberCardViewModel preferentialMemberCard, MemberCardViewModel payMemberCard, out bool canUseMemberPreferential)
        {
            // The work is done on a clone, which is what is returned, so this settlement is left
            // unchanged. With a null preferential card the clone comes back untouched and the out
            // flag true.
            ConsumptionSettle copySettle = (ConsumptionSettle)this.Clone();
            canUseMemberPreferential = true;

            if (preferentialMemberCard != null)
            {
                // A member card already on the settlement is kept; the preferential card is only
                // used to fill an empty one.
                if (copySettle.MemberCardInfo == null)
                {
                    copySettle.MemberCardInfo = preferentialMemberCard;
                }
                // OnlyStorePayForCoupon 0 always allows the discount; values other than 0 to 3
                // leave it allowed too.
                if (preferentialMemberCard.OnlyStorePayForCoupon == 0)    //仅在门店消费时享优惠开关
                {
                    canUseMemberPreferential = true;
                }
                else if (preferentialMemberCard.OnlyStorePayForCoupon == 1)
                {
                    // Mode 1 denies the discount when nothing is paid yet and no pay card is
                    // given, or when any used payment is not a member-card payment.
                    if ((payMemberCard == null && copySettle.UsedPaymentItems.Count == 0)
                        || copySettle.UsedPaymentItems.Exists(t => t.PatternType != PaymentPatternType.MemberCard))
                    {
                        canUseMemberPreferential = false;
                    }
                }
                else if (preferentialMemberCard.OnlyStorePayForCoupon == 2)
                {
                    // Mode 2 denies it when nothing is paid and no pay card is given, or when not
                    // every used payment is a member-card payment.
                    if ((copySettle.UsedPaymentItems.Count == 0 && payMemberCard == null)
                        || (copySettle.UsedPaymentItems.Count > 0 && copySettle.UsedPaymentItems.Count(t => t.PatternType == PaymentPatternType.MemberCard || t.PatternType == PaymentPatternType.MemberCard) != copySettle.UsedPaymentItems.Count))
                    {
                        canUseMemberPreferential = false;
                    }
                }
                else if (preferentialMemberCard.OnlyStorePayForCoupon == 3)
                {
                    // Mode 3 without a pay card needs at least one member-card payment already
                    // used; with a pay card, that card needs a non-zero ActualMoney.
                    if (payMemberCard == null)
                    {
                        if (!copySettle.UsedPaymentItems.Exists(t => t.PatternType == PaymentPatternType.MemberCard))
                        {
                            canUseMemberPreferential = false;
                        }
                    }
                    if (payMemberCard != null && payMemberCard.ActualMoney == decimal.Zero)
                    {
                        canUseMemberPreferential = false;
                    }
                }

                if (canUseMemberPreferential)
                {
                    // On the copy, each order id is set to 0 and every dish marked not done before
                    // SetDiningOrderMemeber applies the card.
                    copySettle.Orders.ForEach(o =>
                    {
                        o.Order.OrderId = 0;
                        o.Dishes.ForEach(d => { d.IsDoneOrder = false; });

                        List<OrderDishInfo> temp = new List<OrderDishInfo>();
                        // The order's Dishes reference is saved and put back around
                        // SetDiningOrderMemeber. The order amount is then summed from non-child
                        // lines and rounded to 2 decimals.
                        List<OrderDishViewModel> dishesBackUp = o.Dishes;
                        SetDiningOrderMemeber(copySettle, preferentialMemberCard, temp);
                        o.Dishes = dishesBackUp;
                        o.Order.DishSaleAmount = o.Dishes.FindAll(t => !t.IsPackageDishChild).Sum(t => t.DishSaleAmount).ToFixed(2);
                    });
                    // Order properties must be recalculated before RefreshAllAmount so the totals
                    // reflect the new member prices.
                    copySettle.CalculateOrderProperty();
                    copySettle.RefreshAllAmount();

                    // In modes 1 and 2, if the amount due after the discount exceeds the pay
                    // card's balance (e.g. 120 due against 100), the discount is withdrawn from
                    // the copy and the flag set false.
                    if (payMemberCard != null && copySettle.TotalObligationAmount > payMemberCard.ActualMoney && (preferentialMemberCard.OnlyStorePayForCoupon == 1 || preferentialMemberCard.OnlyStorePayForCoupon == 2))
                    {
                        copySettle = copySettle.CancelTempMemberPreferential();
                        copySettle.CalculateOrderProperty();
                        copySettle.RefreshAllAmount();
                        canUseMemberPreferential = false;
                    }
                }
                else
                {
                    // When the rules deny the discount, any member pricing already on the copy is
                    // stripped and its totals recalculated.
                    copySettle = copySettle.CancelTempMemberPreferential();
                    copySettle.CalculateOrderProperty();
                    copySettle.RefreshAllAmount();
                }
            }
            return copySettle;
        }

        /// <summary>
        /// 取消临时会员优惠
        /// 无需processNotSaveDish因为只作为展示，不会保存
        /// </summary>
        /// <returns></returns>
        public ConsumptionSettle CancelTempMemberPreferential()
        {
            // Also works on a clone. That clone is returned unchanged when there is no member
            // card, no dish, or no non-child line with a member discount below 100 or a non-zero
            // member preferential amount.
            ConsumptionSettle copySettle = (ConsumptionSettle)this.Clone();

            if (copySettle.MemberCardInfo == null) return copySettle;

            List<OrderDishViewModel> dishes = copySettle.Dishes;
            if (dishes.Count <= 0) return copySettle;

            List<OrderDishViewModel> originalDishes = copySettle.Dishes;

            var tempDishes = dishes.FindAll(o => !o.IsPackageDishChild).FindAll(o => o.MemberDiscount < 100 || o.MemberPreferentialAmount != 0);
            if (tempDishes == null || tempDishes.Count <= 0) return copySettle;

            List<OrderDishViewModel> resultDishes = new List<OrderDishViewModel>();
            // Each affected parent line and its package children are re-fetched together against
            // the full dish list, priced by the main table's type.
            var reFetch = new ReFetchDishPrice(null, copySettle.MainOrder.Table.DiningTableTypeId);
            foreach (OrderDishViewModel dish in tempDishes)
            {
                List<OrderDishViewModel> tempResultDishes = new List<OrderDishViewModel>();
                tempResultDishes.Add(dish);
                tempResultDishes.AddRange(OrderDishExtend.GetPackageChildDishes(originalDishes, dish.OrderDishId));
                reFetch.ReFetch(tempResultDishes, originalDishes, false);
                resultDishes.AddRange(tempResultDishes);
            }
            // With MemberDiscount reset to 100, Discount equals NormalDiscount; e.g. a normal
            // discount of 90 gives 100 * 90 / 100 = 90. The amounts are then recalculated from
            // these fields.
            resultDishes.ForEach(o =>
            {
                o.MemberDiscount = 100;
                o.Discount = o.MemberDiscount * o.NormalDiscount / 100;   //原Discount仅适用于折扣菜   应=会员折扣*普通折扣*特殊折扣
                o.MemberCouponOfferId = 0;
                OrderBiz.Instance.CalculateDishInfoAmount(o);
            });
            copySettle.CalculateOrderProperty();
            copySettle.RefreshAllAmount();

            return copySettle;
        }


        /// <summary>
        /// 取消会员优惠
        /// </summary>
        public bool CancelMemberPreferential(bool useTran = true)
        {
            List<OrderDishViewModel> dishes = this.Dishes;
            // Outside order mode, the dish lines of EnterOrder are loaded and appended to the
            // lines being examined.
            if (this.Mode != SettleMode.OrderMode)
            {
                dishes.AddRange(BusinessService.Instance.GetOrderDishes(this.EnterOrder.Order.OrderId, true));
            }
            if (dishes.Count <= 0) return false;
            List<OrderDishViewModel> originalDishes = this.Dishes;

            // Lines with PriceType 2 are reset only when they carry a special preferential amount;
            // other lines when the member discount is below 100 or a member preferential amount is
            // set.
            var tempDishes = dishes.FindAll(o => !o.IsPackageDishChild).FindAll(model =>
             {
                 if (model.PriceType == 2) //如果是特价菜 那么 models禁止特价优惠 也得取消
                 {
                     if (model.SpecialPreferentialAmount != 0)
                     {
                         return true;
                     }
                 }
                 else
                 {
                     if (model.MemberDiscount < 100 || model.MemberPreferentialAmount != 0)
                     {
                         return true;
                     }
                 }
                 return false;

             });

            // With nothing to cancel, it returns false before logging, saving or reloading.
            if (tempDishes == null || tempDishes.Count <= 0)
                return false;

            List<OrderDishViewModel> resultDishes = new List<OrderDishViewModel>();
            var reFetch = new ReFetchDishPrice(null, this.MainOrder.Table.DiningTableTypeId);
            foreach (OrderDishViewModel dish in tempDishes)
            {
                List<OrderDishViewModel> tempResultDishes = new List<OrderDishViewModel>();
                tempResultDishes.Add(dish);
                tempResultDishes.AddRange(OrderDishExtend.GetPackageChildDishes(originalDishes, dish.OrderDishId));
                reFetch.ReFetch(tempResultDishes, originalDishes, false);
                resultDishes.AddRange(tempResultDishes);
            }
            resultDishes.ForEach(o =>
                {
                    o.MemberDiscount = 100;
                    o.Discount = o.MemberDiscount * o.NormalDiscount / 100;   //原Discount仅适用于折扣菜   应=会员折扣*普通折扣*特殊折扣
                    o.MemberCouponOfferId = 0;
                    OrderBiz.Instance.CalculateDishInfoAmount(o);
                });


            LogUtil.WriteBizLog("取消会员优惠，消费ID：" + this.Consumption.ConsumptionId);
            var hasNotSaveChange = true; //是否有未保存的菜品修改
            // Only outside order mode, and only when at least one affected line is already saved
            // (IsDoneOrder), are lines written to the database. Unsaved lines are skipped, and
            // hasNotSaveChange becomes false so UpdateConsumption is not run.
            if (this.Mode != SettleMode.OrderMode)
            {
                if (resultDishes.Exists(o => o.IsDoneOrder))
                {
                    hasNotSaveChange = false;
                    try
                    {
                        // With useTran false the caller owns the transaction; this method then
                        // neither begins, commits nor rolls back.
                        if (useTran)
                        {
                            DbUtil.DataManager.BeginTransaction();
                        }
                        foreach (var dish in resultDishes)
                        {
                            if (dish.IsDoneOrder)
                            {
                                OrderBiz.Instance.UpdateOrderDish(dish);
                            }
                        }
                        // The order amount is recalculated after the dish updates so it is written
                        // within the same transaction.
                        ConsumptionOrder.UpdateOrderAmount(this.MainOrder.Order.OrderId);
                        if (useTran)
                        {
                            DbUtil.DataManager.CommitTransaction();
                        }
                    }
                    catch (Exception ex)
                    {
                        if (useTran)
                        {
                            DbUtil.DataManager.RollbackTransaction();
                        }
                        // Any failure is rolled back when the transaction is owned here and
                        // rethrown as a MessageException carrying the original message.
                        throw (new MessageException("取消会员优惠错误，" + ex.Message));
                    }
                }
            }
            // Reload, exchange-ticket reset and the consumption update run only when useTran is
            // true; with false the caller is left to refresh this settlement.
            if (useTran)
            {
                this.ReUseExchangeDishTicket();
                InitOrder(MainOrder.Order.OrderId);
                if (SelectedOrder != null)
                {
                    // InitOrder rebuilds Orders, so SelectedOrder is pointed at the new object
                    // with the same OrderId; it becomes null if no order has that id.
                    SelectedOrder = Orders.Find(o => o.Order.OrderId == SelectedOrder.Order.OrderId);
                }
                RefreshAllAmount();
                if (hasNotSaveChange)
                {
                    //更新结账单
                    UpdateConsumption();
                }
            }
            return true;
        }

        /// <summary>
        /// 取消其它优惠
        /// </summary>
        /// <returns></returns>
        public bool CancelOtherPreferential(bool useTran)
        {
            List<OrderDishViewModel> dishes = this.Dishes;
            if (this.Mode != SettleMode.OrderMode)
            {
                dishes.AddRange(BusinessService.Instance.GetOrderDishes(this.EnterOrder.Order.OrderId, true));
            }
            if (dishes.Count <= 0) return false;
            List<OrderDishViewModel> originalDishes = this.Dishes;

            // A line qualifies when it carries any discount amount, member preferential amount or
            // special preferential amount.
            var tempDishes = dishes.FindAll(o => !o.IsPackageDishChild).FindAll(o => o.DiscountAmount != 0 || o.MemberPreferentialAmount != 0 || o.SpecialPreferentialAmount != 0);
            if (tempDishes == null || tempDishes.Count <= 0) return false;

            List<OrderDishViewModel> resultDishes = new List<OrderDishViewModel>();
            var reFetch = new ReFetchDishPrice(null, this.MainOrder.Table.DiningTableTypeId, false);
            foreach (OrderDishViewModel dish in tempDishes)
            {
                List<OrderDishViewModel> tempResultDishes = new List<OrderDishViewModel>();
                tempResultDishes.Add(dish);
                tempResultDishes.AddRange(OrderDishExtend.GetPackageChildDishes(originalDishes, dish.OrderDishId));
                // The price refetch here is built and called with an extra false argument, unlike
                // the member-only cancel.
                reFetch.ReFetch(tempResultDishes, originalDishes, false, false);
                resultDishes.AddRange(tempResultDishes);
            }
            // Both member and normal discounts go back to 100, so Discount becomes 100, and the
            // discount scheme id and type are cleared before amounts are recalculated.
            resultDishes.ForEach(o =>
            {
                o.MemberDiscount = 100;
                o.NormalDiscount = 100;   //一般折扣优惠置为没有优惠
                o.Discount = o.MemberDiscount * o.NormalDiscount / 100;   //原Discount仅适用于折扣菜   应=会员折扣*普通折扣*特殊折扣
                o.MemberCouponOfferId = 0;
                o.DiscountSchemeId = 0;
                o.DiscountType = 0;
                OrderBiz.Instance.CalculateDishInfoAmount(o);
            });

            LogUtil.WriteBizLog("取消其它优惠，消费ID：" + this.Consumption.ConsumptionId);
            var hasNotSaveChange = true; //是否有未保存的菜品修改
            if (this.Mode != SettleMode.OrderMode)
            {
                if (resultDishes.Exists(o => o.IsDoneOrder))
                {
                    hasNotSaveChange = false;
                    try
                    {
                        if (useTran)
                        {
                            DbUtil.DataManager.BeginTransaction();
                        }
                        foreach (var dish in resultDishes)
                        {
                            if (dish.IsDoneOrder)
                            {
                                // Before a saved line is updated, any authorizer record with
                                // OperationType 3 on it is deleted.
                                var _dingtai = dish.OperationAuthorizers.Find(o => o.OperationType == 3);
                                if (_dingtai != null)
                                {
                                    OrderBiz.Instance.DeleteOperationAuthorizers(new List<OrderDishOperationAuthorizerInfo> { _dingtai });
                                }
                                OrderBiz.Instance.UpdateOrderDish(dish);
                            }
                        }
                        ConsumptionOrder.UpdateOrderAmount(this.MainOrder.Order.OrderId);
                        if (useTran)
                        {
                            DbUtil.DataManager.CommitTransaction();
                        }
                    }
                    catch (Exception ex)
                    {
                        if (useTran)
                        {
                            DbUtil.DataManager.RollbackTransaction();
                        }
                        throw (new MessageException("取消其它优惠错误，" + ex.Message));
                    }
                }
            }
            // Unlike CancelMemberPreferential, the reload, totals refresh and consumption update
            // here run whatever useTran is, and ReUseExchangeDishTicket is not called.
            InitOrder(MainOrder.Order.OrderId);
            if (SelectedOrder != null)
            {
                SelectedOrder = Orders.Find(o => o.Order.OrderId == SelectedOrder.Order.OrderId);
            }
            RefreshAllAmount();
            if (hasNotSaveChange)
            {
                //更新结账单
                UpdateConsumption();
            }
            return true;
        }

        /// <summary>
        /// 获取可用支付方式
        /// </summary>
        /// <returns></returns>
        public List<PaymentPatternInfo> GetValidPaymentPatterns(SettleMode useModule)
        {
            // Filters this settlement's AllPatterns for the given mode through the overload that
            // takes a pattern list.
            return GetValidPaymentPatterns(this.AllPatterns, useModule);
        }
    }
}
