/*
 * Decides which payment patterns a settle mode may offer and sums the amounts each authorizer has
 * paid. It also checks payments before and at settlement: manual-cut limits, overpayment, which
 * patterns may give change, credit quotas and voucher ticket state. It spreads consumption-level
 * amounts (small amount, manual cut, full cut, coupon) over the orders and rolls the per-order
 * figures up into the ConsumptionInfo summary. GetConsumptionInfo sums the per-order fields that
 * UpdateOrdersAmount writes, so its totals reflect the last run of that method.
 * CheckValidPaymentItem hands each paid payment to CheckPaymentItemAmount.
 * CalculateOrderAmountBySnack rewrites ticket payment amounts and reloads the main order's dishes
 * before recalculating.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Services
{
    public partial class ConsumptionSettle : ConsumptionBase, ICloneable
    {
        /// <summary>
        /// 根据当前位置获取有效的付款方式
        /// </summary>
        /// <param name="useModule">1=正常结账；2=混合结账</param>
        public static List<PaymentPatternInfo> GetValidPaymentPatterns(List<PaymentPatternInfo> allPatterns, SettleMode useModule)
        {
            // A new list is built and returned, so the caller's allPatterns list is not changed; a
            // null allPatterns throws on the foreach.
            List<PaymentPatternInfo> patterns = new List<PaymentPatternInfo>();
            foreach (var p in allPatterns)
            {
                // 过滤混合支付暂不允许的支付方式，后续调整成从配置读取.
                if (p != null && p.StatusCode == 1 && p.IsEnable == 1)
                {
                    // Only non-null patterns with StatusCode 1 and IsEnable 1 reach this switch.
                    // Mix settle drops bank cards. Snack dining drops online tickets, bank cards,
                    // vouchers and third-platform pays whose ThirdPaymentType is 3. Every other
                    // mode keeps all of them.
                    switch (useModule)
                    {
                        case SettleMode.MixSettle:
                            // The continue inside the switch moves the enclosing foreach to the
                            // next pattern, so the Add below is skipped.
                            if (p.PaymentPatternType == (int)PaymentPatternType.BankCard)
                            { continue; }
                            patterns.Add(p);
                            break;
                        case SettleMode.SnackDining:
                            if (p.IsOnlineTicket == 1 || p.PaymentPatternType == (int)PaymentPatternType.BankCard || p.PaymentPatternType == (int)PaymentPatternType.Voucher || (p.PaymentPatternType == (int)PaymentPatternType.ThirdPlatFormPay && p.ThirdPaymentType == 3))
                            { continue; }
                            patterns.Add(p);
                            break;
                        default: patterns.Add(p);
                            break;
                    }
                }
            }
            return patterns;
        }

        /// <summary>
        /// Uses the last operating authorizer, or the current user's StaffId when that value is
        /// zero or negative.
        /// </summary>
        public decimal CalculatePaidAmount(PaymentPatternType paymentPatternType)
        {
            int LastOperateAuthorizer = (ServiceContext.Current.LastOperateAuthorizer <= 0 ? (int)ServiceContext.Current.User.StaffId : ServiceContext.Current.LastOperateAuthorizer);
            return CalculatePaidAmount(paymentPatternType, LastOperateAuthorizer);
        }

        public decimal CalculatePaidAmount(PaymentPatternType paymentPatternType, int author)
        {
            // Skips items without ExistsPaid and counts only payments made by the given author.
            // Example: cash payments of 50 by author 7 and 30 by author 9 give 50 for author 7.
            return this.PaymentItems.FindAll(o => o.ExistsPaid && o.PatternType == paymentPatternType).Sum(o =>
                 o.Payments.Sum(t => t.AuthorUserId == author ? t.Amount : 0));
        }

        private IPaymentItem CreatePaymentItemInstance(PaymentPatternType patternType, int thirdPaymentType)
        {
            return BasePaymentItem.Create(patternType, thirdPaymentType);
        }

        /// <summary>
        /// 脏数据过滤，有效性检查
        /// </summary>
        /// <param name="item">结账付款记录实体</param>
        private void CheckValidPaymentItem(IPaymentItem item)
        {
            // These manual-cut checks run whatever item is passed, even when PaymentItems is null.
            if (TotalPayableAmount < 0 && Consumption.ManualCutMoney > 0)
            {
                throw new MessageException("应收金额小于0，请取消减免金额");
            }
            // Skipped once settled. Example: payable before manual cut is 100 and vouchers are 20,
            // so a manual cut of 90 exceeds 80 and throws. A cut of exactly 80 passes here,
            // although ValidSettle rejects it later.
            if (!IsSettled && (TotalPayableAmountNotForManualCutAmount - VoucherAmount) < Consumption.ManualCutMoney)
            {
                throw new MessageException("减免金额不能大于可减免的金额，请调整减免金额");
            }

            // With no payment items, none of the overpayment, change or amount checks below run.
            if (PaymentItems == null) { return; }

            // Runs for the whole-consumption check (item null) or for a non-ticket item; adding a
            // ticket payment skips straight to the per-payment amount checks.
            if (item == null || !item.IsTicketPay)
            {
                var other = UsedPaymentItems.FindAll(o => o.FaceAmount > 0 && o.PatternType != PaymentPatternType.Voucher);
                // Overpayment only matters when several payment items are used and more has been
                // received than is owed.
                if (UsedPaymentItems.Count > 1 && ReceivedAmount > TotalObligationAmount)
                {
                    // Throws when a single non-voucher item that may not give change already
                    // covers more than the payable amount while change is due.
                    if (other.Any(o => o.FaceAmount > 0 && o.FaceAmount > this.TotalPayableAmount && o.PatternInfo.IsChange == 0 && this.ChangeAmount > 0))
                    {
                        throw new BusinessException("支付的金额超过应付，请删除多余的付款方式");
                    }
                }
                //不是结账请求，需要校验
                //删除只允许找零金额的付款方式
                other = UsedPaymentItems.FindAll(p => !p.IsTicketPay);
                // Among non-ticket items, these are the ones whose pattern allows giving change.
                var isChangeItems = other.FindAll(o => o.PatternInfo.IsChange == 1);
                // Change-allowed items must be able to cover the change themselves. Example:
                // change is 20 but change-allowed items total only 10, so a non-change item must
                // have caused the excess.
                if (isChangeItems.Sum(o => o.FaceAmount) < this.ChangeAmount && ChangeAmount > 0)
                {
                    // Names the non-change item with the largest face amount in the log and the
                    // error, as the most likely source of the excess.
                    var noChangeItem = other.OrderByDescending(o => o.FaceAmount).ToList().Find(o => o.PatternInfo.IsChange == 0);
                    if (noChangeItem != null)
                    {
                        LogUtil.Error(string.Format("消费单[ID:{0}]结账失败，【{1}】不允许找零，找零金额:{2},当前结账实体:[{3}]", this.Consumption.ConsumptionId, noChangeItem.PatternInfo.PaymentPatternName, this.ChangeAmount, CommonUtil.ToJSON2(this)));
                        throw new BusinessException(string.Format("【{0}】不允许找零，请重新调整付款方式！", noChangeItem.PatternInfo.PaymentPatternName));
                    }
                    else if (UsedPaymentItems.Exists(o => !o.IsTicketPay))
                    {
                        // Reached when every non-ticket item allows change yet together they still
                        // cannot cover it; a generic message is used because no single item can be
                        // named.
                        throw new BusinessException("有不允许找零的付款方式，请重新调整付款方式！");
                    }
                }

                // Throws when two or more cash items each cover the full payable amount on their
                // own.
                if (UsedPaymentItems.Count(t => t.PatternType == PaymentPatternType.Cash && t.Amount >= TotalPayableAmount) > 1)
                {
                    throw new BusinessException("请删除多余的支付方式！");
                }
            }



            //检查most都不为0的付款方式
            var checkedMost = PaymentItems.FindAll(o => o.ExistsPaid);
            // For the whole-consumption check (item null), credit payments are not checked here;
            // when an item is being added, every payment of every paid item is checked, each with
            // its own amount.
            checkedMost.ForEach(o =>
            {
                o.Payments.ForEach(t =>
                {
                    if (item == null)
                    {
                        if (t.PatternType != PaymentPatternType.Credit)
                        { CheckPaymentItemAmount(t.Amount, o); }
                    }
                    else
                    { CheckPaymentItemAmount(t.Amount, o); }
                });
            });
        }

        /// <summary>
        /// 检查Most的合理性
        /// </summary>
        /// <param name="amount"></param>
        /// <param name="item"></param>
        private void CheckPaymentItemAmount(decimal amount, SettlePayment item)
        {
            //检查金额是否可以超过收款
            if (!item.IsTicketPay || item.PaymentPattern.IsSystem != 1)
            {
                // Applies unless the item is a system ticket pay: a pattern without change may not
                // exceed the payable amount while change is due.
                if (item.PaymentPattern.IsChange == 0 && item.FaceAmount > this.TotalPayableAmount && this.ChangeAmount > 0)
                {
                    throw new BusinessException(string.Format("【{0}】不允许找零，请重新调整付款方式！", item.PaymentPattern.PaymentPatternName));
                }
            }
            //检查金额是否可以挂账
            if (item.PatternType == PaymentPatternType.Credit)
            {
                // A quota of -1 means no limit. The amount is compared with the customer's total
                // quota and day quota separately, and exceeding either one throws.
                item.Payments.ForEach(o =>
                {
                    var p = o as CreditPaymentItem;
                    if (p != null && p.Customer != null)
                    {
                        if ((p.Customer.TotalQuota != -1 && amount > p.Customer.TotalQuota)
                            || p.Customer.DayQuota != -1 && amount > p.Customer.DayQuota)
                        {
                            throw new BusinessException("挂账失败：挂账金额超出可挂账限额");
                        }
                    }
                });
            }
            //检查票券是否可使用   2015-08-04 modify 用面值检查
            if (item.PatternType == PaymentPatternType.Voucher && item.ExistsPaid)
            {
                item.Payments.ForEach(o =>
                {
                    VoucherPaymentItem vpi = (o as VoucherPaymentItem);

                    // A missing ticket always throws. A ticket is only rejected as used when all
                    // four hold: it is tied to a consumption, its status is not 2, that
                    // consumption is not this one, and it belongs to another org than this shop.
                    if (vpi.Ticket == null)
                    {
                        throw new MessageException("有票券不存在，请删除后结账");
                    }
                    else if (vpi.ConsumptionId > 0 && vpi.Ticket.TicketStatus != 2 && vpi.ConsumptionId != this.Consumption.ConsumptionId && vpi.Ticket.OrgId != ShopConfig.Instance.ShopOrg)
                    {
                        throw new MessageException(string.Format("票券【{0}】状态不是未使用状态，请删除后结账", vpi.Ticket.TicketConsumeNo));
                    }
                });
            }
        }

        /// <summary>
        /// 更新订单的总金额，重新计算商品的实际卖价
        /// </summary>
        private void UpdateOrdersAmount()
        {
            //如果是结账状态，则退出执行
            if (this.IsSettled) { return; }
            // Each amount is split over the orders by their share of DishSaleAmount, fixed to two
            // places, and the largest order takes the rest. Example: three orders of 30 with a
            // manual cut of 1 give 0.33 and 0.33 to two of them and 0.34 to the largest, so the
            // shares always add up to the full amount.
            decimal leftSmallAmount = this.SmallAmount;
            decimal totalOrderAmount = Orders.Sum(m => m.Order.DishSaleAmount);
            decimal totalConsumptionCouponAmount = ConsumptionCouponAmount;
            decimal leftConsumptionCouponAmount = totalConsumptionCouponAmount;
            decimal leftManualCutAmount = this.Consumption.ManualCutMoney;
            decimal leftFullCutAmount = this.Consumption.FullCutAmount;
            // When orders tie on DishSaleAmount, the first one in list order becomes the remainder
            // holder.
            var maxAmountOrder = Orders.OrderByDescending(o => o.Order.DishSaleAmount).FirstOrDefault();
            Orders.ForEach(order =>
            {
                //将商品相关优惠归零
                order.Order.OtherPreferentialAmount = 0;
                // The largest order is skipped here and gets the remainders after the loop.
                if (order.Order.OrderId != maxAmountOrder.Order.OrderId)
                {
                    // The zero guards avoid dividing by zero when the orders total 0, and stop
                    // further shares once an amount is used up.
                    decimal smallAmount = leftSmallAmount == 0 || this.SmallAmount == 0 || totalOrderAmount == 0 ? 0 :
                        CommonUtil.ToFixed(order.Order.DishSaleAmount / totalOrderAmount * this.SmallAmount, 2);
                    leftSmallAmount = leftSmallAmount - smallAmount;
                    decimal manualCutAmount = leftManualCutAmount == 0 || this.Consumption.ManualCutMoney == 0
                        || totalOrderAmount == 0 ? 0 :
                        CommonUtil.ToFixed(order.Order.DishSaleAmount / totalOrderAmount * this.Consumption.ManualCutMoney, 2);
                    leftManualCutAmount = leftManualCutAmount - manualCutAmount;
                    decimal fullCutAmount = leftFullCutAmount == 0 || this.Consumption.FullCutAmount == 0
                        || totalOrderAmount == 0 ? 0 :
                        CommonUtil.ToFixed(order.Order.DishSaleAmount / totalOrderAmount * this.Consumption.FullCutAmount, 2);
                    decimal couponAmount = leftConsumptionCouponAmount == 0 || totalOrderAmount == 0 ? 0
                        : CommonUtil.ToFixed(order.Order.DishSaleAmount / totalOrderAmount * totalConsumptionCouponAmount, 2);

                    leftFullCutAmount = leftFullCutAmount - fullCutAmount;
                    leftConsumptionCouponAmount = leftConsumptionCouponAmount - couponAmount;

                    order.Order.BillDate = RMSDateTime.Now;
                    order.Order.EndTime = EnterSettleTime;
                    order.Order.SmallAmount = smallAmount;
                    order.Order.ManualCutMoney = manualCutAmount;
                    order.Order.FullCutAmount = fullCutAmount;
                    order.Order.MinimumCharge = order.MinimumCharge;
                    order.Order.SourceFillMinimumCharge = order.MinimumChargeOfFill;
                    order.Order.FillMinimumCharge = order.LastMinimumChargeOfFill;
                    order.Order.SourceServiceFee = order.ServiceFee;
                    order.Order.ServiceFee = order.LastServiceFee;
                    order.Order.OtherPreferentialAmount = couponAmount;
                    // Payable per order is dishes plus filled minimum charge, service fee and
                    // small amount, less manual cut, full cut and coupon share.
                    order.Order.NeedPayAmount = order.Order.DishSaleAmount + order.Order.FillMinimumCharge +
                                                     order.Order.ServiceFee + order.Order.SmallAmount -
                                                     order.Order.ManualCutMoney - order.Order.FullCutAmount - order.Order.OtherPreferentialAmount;
                }
            });
            // The largest order receives whatever the other orders did not take, which absorbs any
            // rounding difference.
            maxAmountOrder.Order.BillDate = RMSDateTime.Now;
            maxAmountOrder.Order.EndTime = EnterSettleTime;
            maxAmountOrder.Order.SmallAmount = leftSmallAmount;
            maxAmountOrder.Order.ManualCutMoney = leftManualCutAmount;
            maxAmountOrder.Order.FullCutAmount = leftFullCutAmount;
            maxAmountOrder.Order.MinimumCharge = maxAmountOrder.MinimumCharge;
            maxAmountOrder.Order.SourceFillMinimumCharge = maxAmountOrder.MinimumChargeOfFill;
            maxAmountOrder.Order.FillMinimumCharge = maxAmountOrder.LastMinimumChargeOfFill;
            maxAmountOrder.Order.SourceServiceFee = maxAmountOrder.ServiceFee;
            maxAmountOrder.Order.ServiceFee = maxAmountOrder.LastServiceFee;
            maxAmountOrder.Order.OtherPreferentialAmount = leftConsumptionCouponAmount;
            maxAmountOrder.Order.NeedPayAmount = maxAmountOrder.Order.DishSaleAmount + maxAmountOrder.Order.FillMinimumCharge +
                                              maxAmountOrder.Order.ServiceFee + maxAmountOrder.Order.SmallAmount -
                                              maxAmountOrder.Order.ManualCutMoney - maxAmountOrder.Order.FullCutAmount - maxAmountOrder.Order.OtherPreferentialAmount;

            //混合结账，不存储服务费和最低消费金额
            if (this.Mode == SettleMode.MixSettle)
            {
                // In mix settle, service fee and minimum charge are zeroed on every order and
                // payable is recomputed without them.
                Orders.ForEach(o =>
                {
                    o.Order.MinimumCharge = 0;
                    o.Order.SourceFillMinimumCharge = 0;
                    o.Order.FillMinimumCharge = 0;
                    o.Order.SourceServiceFee = 0;
                    o.Order.ServiceFee = 0;
                    o.Order.NeedPayAmount = o.Order.DishSaleAmount + o.Order.FillMinimumCharge +
                                               o.Order.ServiceFee + o.Order.SmallAmount - o.Order.ManualCutMoney - o.Order.OtherPreferentialAmount - o.Order.FullCutAmount;
                });
            }
            Orders.ForEach(order =>
            {
                // Full cut and dish-level other preferential amounts are added after NeedPayAmount
                // is set, so payable is not reduced twice. The reset to 0 at the top of the first
                // loop keeps repeated runs from adding up.
                order.Order.OtherPreferentialAmount += (order.OtherDishPreferentialAmount + order.Order.FullCutAmount);
                // Waived service fee and minimum charge (source minus last) count as preferential;
                // the small amount is subtracted and the manual cut is added.
                order.Order.PreferentialAmount =
                    order.Order.DiscountAmount +
                    order.Order.PresentAmount +
                    order.Order.MemberPreferentialAmount +
                    order.Order.SpecialPreferentialAmount +
                    order.Order.OtherPreferentialAmount +
                    (order.Order.SourceServiceFee - order.Order.ServiceFee) +
                    (order.Order.SourceFillMinimumCharge - order.Order.FillMinimumCharge) -
                    order.Order.SmallAmount + order.Order.ManualCutMoney;
            });

            Orders.ForEach(order =>
            {
                // Consumption amount uses original dish prices and the fees as they were before
                // any waiver.
                order.Order.ConsumptionAmount =
                    order.Order.DishOrgSaleAmount +
                  order.Order.SourceServiceFee + order.Order.SourceFillMinimumCharge;
            });
        }

        /// <summary>
        /// Not empty as soon as any non-package-sub dish is not a return record and is not fully
        /// returned; otherwise empty only when nothing is payable.
        /// </summary>
        private bool IsEmptyConsumption()
        {
            foreach (var dish in NotExistsPackageSubDishes)
            {
                if (dish.ReturnOrderDishId == 0 && dish.DishReturnCount < dish.DishNum)
                {
                    return false;
                }
            }
            if (TotalPayableAmount != 0) { return false; }
            return true;
        }

        /// <summary>
        /// 获取消费对应的实体统计类
        /// </summary>
        /// <returns></returns>
        public ConsumptionInfo GetConsumptionInfo()
        {
            ConsumptionInfo consumption = this.Consumption;
            consumption.SaleIncome = 0.00m;
            consumption.BusinessDate = MainOrder.Order.BusinessDate;
            consumption.StatusCode = (int)DALLALIN.RMS.Business.StatusCodeEnum.Normal;
            consumption.IsEmptyConsumption = (IsEmptyConsumption() ? 1 : 0);
            consumption.IsHasFreeDish = (IsFreeTea ? 1 : 0);
            consumption.IsHasReturnDish = (Dishes.Exists(o => o.ReturnOrderDishId > 0) ? 1 : 0);
            consumption.Money = TotalConsumptionAmount;
            consumption.NeedPayAmount = TotalPayableAmount;
            // The original payable is captured on the first settle (ReSettleCount 0) and carried
            // over unchanged on later resettlements.
            consumption.OriginalPayMoney = Consumption.ReSettleCount == 0 ? TotalPayableAmount : Consumption.OriginalPayMoney;
            consumption.ServiceFee = LastServiceFee;
            consumption.SourceServiceFee = ServiceFee;
            // IsFreeServiceFee is only ever set to 1 here, for snack or mix settle when a source
            // fee was fully waived; it is never cleared.
            if (Mode == SettleMode.SnackDining || Mode == SettleMode.MixSettle)
            {
                if (consumption.SourceServiceFee > 0 && consumption.ServiceFee == 0)
                {
                    consumption.IsFreeServiceFee = 1;
                }
            }

            consumption.MinimumCharge = MinimumCharge;
            consumption.FillMinimumCharge = LastMinimumChargeOfFill;
            consumption.SourceFillMinimumCharge = MinimumChargeOfFill;
            consumption.ChangeMoney = ChangeAmount;
            consumption.SmallAmount = SmallAmount;
            consumption.MemberCardId = MainOrder.Order.MemberCardId;
            consumption.MemberId = MainOrder.Order.MemberId;
            consumption.DiscountAmount = CommonUtil.ToFixed(Orders.Sum(o => o.DiscountAmount), 2);
            consumption.ConsumptionAmount = TotalConsumptionAmount;
            consumption.DishOrgSaleAmount = Orders.Sum(o => o.Order.DishOrgSaleAmount);
            consumption.DishSaleAmount = Orders.Sum(o => o.Order.DishSaleAmount);
            consumption.MemberPreferentialAmount = Orders.Sum(o => o.Order.MemberPreferentialAmount);
            consumption.PreferentialAmount = Orders.Sum(o => o.Order.PreferentialAmount);
            consumption.PresentAmount = Orders.Sum(o => o.Order.PresentAmount);
            consumption.SpecialPreferentialAmount = Orders.Sum(o => o.Order.SpecialPreferentialAmount);
            consumption.OtherPreferentialAmount = Orders.Sum(o => o.Order.OtherPreferentialAmount);
            consumption.ReturnDishAmount = Orders.Sum(m => m.Order.ReturnDishAmount);
            var activeDishesAmount = NotExistsPackageSubDishes.Sum(m => m.AfterDiscountAmount);
            // Discount is a percentage of what remains after member, special and dish-level other
            // preferentials. Example: active dishes of 80 against a divisor of 100 give 80. A zero
            // or negative divisor gives 100.
            var divisorAmount = (consumption.DishOrgSaleAmount - consumption.MemberPreferentialAmount - consumption.SpecialPreferentialAmount - OtherDishPreferentialAmount);
            if (divisorAmount > 0)
            {
                consumption.Discount = (activeDishesAmount / divisorAmount) * 100;
            }
            else
            {
                consumption.Discount = 100;
            }
            consumption.PeopleNum = Orders.Sum(o => o.Order.PeopleNum);
            consumption.OrderNum = Orders.Count;
            return consumption;
        }

        private void ValidSettle()
        {
            // Checks run in order and the first failure throws, so the earlier messages win.
            if (Orders == null || Orders.Count == 0)
            {
                throw new MessageException("未找到任何可以结账的订单");
            }
            // AllowEmptyConsumption lifts the empty-dish check, except in snack dining, which
            // checks dishes again below.
            if (!AllowEmptyConsumption && (Dishes == null || Dishes.Count == 0))
            {
                throw new MessageException("订单商品为空，不能结账。");
            }
            if (this.Mode == SettleMode.SnackDining)
            {

                // Snack dining must settle with no change at all.
                if (this.ChangeAmount != 0)
                {
                    throw new MessageException("不允许存在找零！");
                }
                if (Dishes == null || Dishes.Count == 0)
                {
                    throw new MessageException("订单商品为空，不能结账。");
                }
            }
            // Nothing may remain owed, and the sum of used payment amounts must reach the payable
            // amount.
            if (TotalObligationAmount != 0)
            {
                throw new MessageException("消费未完成支付，不能结账。");
            }
            decimal useAmount = UsedPaymentItems.Sum(m => m.Amount);
            if (this.TotalPayableAmount > useAmount)
            {
                throw new MessageException("已收金额小于应收金额，请支付完再结账。");
            }
            // Outside snack dining the manual cut must be strictly below the payable before the
            // cut; an equal cut, which CheckValidPaymentItem lets through, is rejected here.
            if (this.Mode != SettleMode.SnackDining && Consumption.ManualCutMoney > 0 && TotalPayableAmountNotForManualCutAmount <= Consumption.ManualCutMoney)
            {
                throw new MessageException("减免金额不能大于等于应收金额。");
            }
            UsedPaymentItems.ForEach(o =>
            {
                if (o.PatternType == PaymentPatternType.Credit)
                {
                    // Every credit payment needs both a customer and a creditor before settling.
                    var c = o as CreditPaymentItem;
                    if (c.Customer == null || c.Creditor == null)
                    {
                        throw new MessageException("存在异常的挂账支付，请删除后结账");
                    }
                }
            });
        }

        /// <summary>
        /// 正餐结账，处理外卖微信票券平台配置有关
        /// </summary>
        private void CalculateOrderAmountBySnack()
        {
            // Collects voucher payments and third-platform payments that PaymentPatternBiz treats
            // as coupon pays.
            var list = UsedPaymentItems.FindAll(o => o.PatternType == PaymentPatternType.Voucher || (o.PatternType == PaymentPatternType.ThirdPlatFormPay && PaymentPatternBiz.Instance.IsThirdCouponPay(o.PatternInfo)));
            if (list != null && list.Count > 0)
            {
                // One price refetcher is built per call and shared by every ticket recalculated
                // below.
                var reFetchiDishPrice = new ReFetchDishPrice(MemberCardInfo, MainOrder.Table.DiningTableTypeId, true);
                foreach (var pay in list)
                {
                    if (pay.IsTicketPay && pay.TicketData != null)
                    {
                        //微信团购券，第三方外卖平台票券计算
                        if (pay.TicketPatternType == 1 || pay.TicketPatternType == 5)
                        {
                            // Dishes are read without discount prices for the ticket calculation.
                            var orderDishes = BusinessService.Instance.GetOrderDishes(MainOrder.Order.OrderId, true);      //折扣配置有会导致前台计算错误，所以只读非折扣价
                            var paymentInfo = ConsumptionPayments.Find(o => o.PaymentId == pay.PaymentId);
                            if (paymentInfo != null)
                            {
                                // When the recalculated ticket amount differs, the stored payment
                                // is updated and persisted first, then the in-memory amount and
                                // face amount are set to match.
                                var amount = ApplyWxTicketForSnack(pay.TicketData, orderDishes, reFetchiDishPrice);
                                if (pay.Amount != amount)
                                {
                                    //为了统一账单和这里有出入
                                    paymentInfo.ActuallyPayMoney = amount;
                                    paymentInfo.PaymentMoney = amount;
                                    ConsumptionPaymentBiz.Instance.UpdateConsumptionPayment(paymentInfo);
                                    pay.Amount = amount;
                                    pay.FaceAmount = amount;
                                }
                            }
                        }
                    }
                }
            }

            // Except for Send snack orders, the main order's dishes are reloaded from the stored
            // order, so the recalculation uses the current records.
            if (MainOrder.Order.SnackType != (int)SnackOrderType.Send)
            {
                //旧的逻辑有问题，根据微信优惠券计算出来的价格可能不符合最新的活动规则；需要先移除掉，再根据最新的可会规则重新计算
                BusinessService bs = BusinessService.Instance;

                var orderDishes = bs.GetOrderDishes(MainOrder.Order.OrderId, true);      //折扣配置有会导致前台计算错误，所以只读非折扣价

                MainOrder.RemoveNotDoneDish();
                MainOrder.AddDishes(orderDishes);
            }

            // Sale amount is re-summed from the reloaded dishes before CalculateOrderProperty
            // runs, so it works from the new total.
            MainOrder.Order.DishSaleAmount = MainOrder.Dishes.Sum(o => o.DishSaleAmount);
            CalculateOrderProperty();
        }
    }
}
