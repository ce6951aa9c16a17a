/*
 * Rebuilds a settlement's payment groups from stored payments, re-prices dishes, and recomputes
 * what is payable and still owed. RestorePaymentItem groups saved payments by payment pattern and
 * restores each one as a payment item. It then appends empty groups for the other valid patterns
 * and picks one group to select. Both re-pricing methods re-fetch each dish with its package
 * children, save completed dishes, update the order total and call Refresh. RefreshAllAmount
 * derives the payable amount from order sums, vouchers, small-change rounding, manual cut, full
 * cut and coupons, then raises AmountChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Business;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;

namespace DALLALIN.RMS.Services
{
    public partial class ConsumptionSettle : ConsumptionBase, ICloneable
    {
        /// <summary>
        /// 恢复付款项
        /// </summary>
        private void RestorePaymentItem()
        {
            // The list is rebuilt from scratch on every call, so running restore again does not
            // add duplicate groups.
            PaymentItems = new List<SettlePayment>();
            // The shared concurrency setting is raised to 500 for the restore work. The finally
            // block puts the saved value back even when a missing pattern or a restore error
            // throws.
            int originalConcurrency = HttpClientUtil.ConcurrencyCount;
            HttpClientUtil.ConcurrencyCount = 500;
            List<PaymentPatternInfo> patterns;
            try
            {
                // Saved payments are restored only when WholeBillId is positive. Otherwise
                // PaymentItems ends up holding only the empty groups added after the finally
                // block.
                if (this.WholeBillId > 0) //总单结算
                {
                    // Sorting newest first before GroupBy keeps each group's payments newest
                    // first. It also orders the dictionary keys by their newest payment, and that
                    // order decides which group sits at index 0 for the selection logic at the
                    // end.
                    ConsumptionPayments = ConsumptionPayments.OrderByDescending(o => o.CreatedOn).ToList();
                    //class(付款方式id=>List<付款>)
                    var entity = ConsumptionPayments.GroupBy(o => o.PaymentTypeId).ToDictionary(k => k.Key, v => v.ToList());
                    if (entity != null)
                    {

                        foreach (var key in entity.Keys)
                        {

                            SettlePayment model = new SettlePayment();
                            // If a saved payment uses a pattern no longer in AllPatterns, the
                            // whole restore is aborted rather than silently dropping that payment.
                            PaymentPatternInfo currentPattern = this.AllPatterns.Find(t => t.PaymentPatternId == key);
                            if (currentPattern == null)
                            {
                                throw new BusinessException("存在已付款的付款方式被删除，无法操作！");
                            }
                            PaymentPatternType patternType = (PaymentPatternType)currentPattern.PaymentPatternType;

                            model.PaymentPattern = currentPattern;
                            model.Payments = new List<IPaymentItem>();

                            entity[key].ForEach(o =>
                            {
                                // The concrete item type is chosen from both the pattern type and
                                // the third-party payment type.
                                IPaymentItem ip = CreatePaymentItemInstance(patternType, currentPattern.ThirdPaymentType);
                                ip.PatternInfo = currentPattern;
                                ip.PaymentId = o.PaymentId;
                                ip.CreatedOn = o.CreatedOn;
                                ip.CreatedBy = o.CreatedBy;
                                ip.FixedTicketNumber = o.FixedTicketNumber;
                                try
                                {
                                    // Voucher items are restored from cache when the load type is
                                    // FromROM, and their ticket details are filled in later in one
                                    // batch. Every other type restores with LoadRomDataType as it
                                    // is.
                                    if (patternType == PaymentPatternType.Voucher)
                                    {
                                        if (LoadRomDataType == LoadROMDataType.FromROM)
                                        {
                                            ip.RestoreFromPayment(o, LoadROMDataType.FromCache);
                                        }
                                        else
                                        {
                                            ip.RestoreFromPayment(o, LoadRomDataType);
                                        }
                                    }
                                    else
                                    {
                                        ip.RestoreFromPayment(o, LoadRomDataType);
                                    }
                                }
                                catch (BusinessException ex)
                                {
                                    // For member-card items, an error is recorded against the card
                                    // and the item is still validated and added. It gets the
                                    // exception message, or a fixed network-error message for
                                    // non-business exceptions. Errors from any other pattern type
                                    // end the restore.
                                    if (ip.PatternType == PaymentPatternType.MemberCard)
                                    {
                                        SetMemberCardError(o.MemberCardId, ex.Message);
                                    }
                                    else
                                    {
                                        throw ex;
                                    }
                                }
                                catch (MessageException ex)
                                {
                                    if (ip.PatternType == PaymentPatternType.MemberCard)
                                    {
                                        SetMemberCardError(o.MemberCardId, ex.Message);
                                    }
                                    else
                                    {
                                        throw ex;
                                    }
                                }
                                catch (Exception)
                                {
                                    if (ip.PatternType == PaymentPatternType.MemberCard)
                                    {
                                        SetMemberCardError(o.MemberCardId, "网络异常");
                                    }
                                    else
                                    {
                                        throw;
                                    }
                                }
                                // Validate runs on every item before it is added, including
                                // member-card items whose restore failed.
                                ip.Validate();
                                model.Payments.Add(ip);


                            });

                            this.PaymentItems.Add(model);

                        }


                    }

                    // With FromROM loading, ticket data for all voucher items in UsedPaymentItems
                    // is fetched in a single call.
                    if (LoadRomDataType == LoadROMDataType.FromROM)
                    {
                        List<uint> tickIds = this.UsedPaymentItems.FindAll(o => o.PatternType == PaymentPatternType.Voucher).Select(o => (uint)o.TicketId).ToList();
                        if (tickIds != null && tickIds.Count > 0)
                        {
                            List<TickPaymentModel> tickets = new List<TickPaymentModel>();
                            try
                            {
                                // If the fetch fails, the error is logged and tickets stays empty,
                                // so each voucher keeps its restored values. A voucher with no
                                // matching ticket is likewise left unchanged.
                                tickets = ROMTicketProxy.Instance.GetTickPaymentModels(tickIds);
                            }
                            catch (Exception ex)
                            {
                                LogUtil.Error("获取票券信息出错！", ex);
                            }
                            this.UsedPaymentItems.FindAll(o => o.PatternType == PaymentPatternType.Voucher).ForEach(o =>
                            {
                                // This cast expects every item with the Voucher pattern type to be
                                // a VoucherPaymentItem.
                                VoucherPaymentItem vip = (VoucherPaymentItem)o;
                                TickPaymentModel tick = tickets.Find(t => t.TicketId == o.TicketId);
                                if (tick != null)
                                {
                                    vip.TicketId = tick.TicketId;
                                    vip.TicketPattern = tick.Pattern;
                                    vip.Ticket = tick;
                                }
                            });
                        }
                    }
                }
            }
            finally
            {
                HttpClientUtil.ConcurrencyCount = originalConcurrency;
            }
            //加载付款方式
            patterns = GetValidPaymentPatterns(Mode);

            // Valid patterns that have no restored group are appended after the restored ones,
            // ordered by SortIndex. Example: restored Cash, with valid patterns Cash, Card
            // (SortIndex 2) and WeChat (SortIndex 1), gives Cash, WeChat, Card.
            patterns = patterns.FindAll(o => !this.PaymentItems.Exists(t => t.PaymentPattern.PaymentPatternId == o.PaymentPatternId))
                .OrderBy(o => o.SortIndex).ToList();
            if (patterns != null)
            {
                patterns.ForEach(o =>
                {
                    var t = new SettlePayment();
                    t.Payments = new List<IPaymentItem>();
                    t.PaymentPattern = o;

                    this.PaymentItems.Add(t);
                });
            }

            // Runs after the list holds both restored and empty groups.
            CheckSubscriptionPaymentItem();

            if (PaymentItems != null && PaymentItems.Count > 0)
            {
                PaymentItems.ForEach(o => o.IsSelected = false);
                // Exactly one group ends up selected. The first group is selected unless it is
                // third-party or voucher and a second group exists; then the second one is
                // selected. Example: [Voucher, Cash] selects Cash, while [Voucher] alone selects
                // Voucher.
                if ((PaymentItems[0].PatternType == PaymentPatternType.ThirdPlatFormPay || PaymentItems[0].PatternType == PaymentPatternType.Voucher)
                    && PaymentItems.Count > 1)
                {
                    PaymentItems[1].IsSelected = true;
                }
                else
                {
                    PaymentItems[0].IsSelected = true;
                }
            }
        }

        public void ReFetchAllDishes()
        {
            // Prices are re-fetched for each dish together with its package children. Amounts are
            // recalculated for all of them, but only dishes with IsDoneOrder are written back.
            ReFetchDishPrice refetch = new ReFetchDishPrice(this.MemberCardInfo, this.MainOrder.Table.DiningTableTypeId, this.MainOrder.Table.FloorSettingId);
            List<OrderDishViewModel> pitems = new List<OrderDishViewModel>();
            foreach (OrderDishViewModel m in this.Dishes)
            {
                List<OrderDishViewModel> items = new List<OrderDishViewModel>();
                items.Add(m);
                items.AddRange(this.Dishes.GetPackageChildDishes(m.OrderDishId));
                refetch.ReFetch(items, this.Dishes, true, false);
                pitems.AddRange(items);
            }
            pitems.ForEach(o =>
            {
                OrderBiz.Instance.CalculateDishInfoAmount(o);
                if (o.IsDoneOrder)
                {
                    OrderBiz.Instance.UpdateOrderDish(o);
                }
            });

            // The order total is updated after the dish rows are saved, and then Refresh
            // recomputes the settlement state.
            ConsumptionOrder.UpdateOrderAmount(this.MainOrder.Order.OrderId);

            this.Refresh();
        }

        /// <summary>
        /// Returns false without changing anything when the bill is settled, or when no dish
        /// matches a fixed price scheme with the argument 1. Otherwise it re-prices like
        /// ReFetchAllDishes, with true as the fourth ReFetch argument. It returns whether
        /// TotalObligationAmount changed, e.g. 120 before and 100 after gives true.
        /// </summary>
        public bool RefetchPriceWhenSettle()
        {
            if(this.IsSettled)
            {
                return false;
            }

            if(!Dishes.Any(m=> FixedPriceSchemeBiz.Instance.ExistsDish(m.DishId, m.DishPortionsId, m.DishTypeId, 1)))
            {
                return false;
            }

            var originalAmount = this.TotalObligationAmount;
            ReFetchDishPrice refetch = new ReFetchDishPrice(this.MemberCardInfo, this.MainOrder.Table.DiningTableTypeId, this.MainOrder.Table.FloorSettingId);
            List<OrderDishViewModel> pitems = new List<OrderDishViewModel>();
            foreach (OrderDishViewModel m in this.Dishes)
            {
                List<OrderDishViewModel> items = new List<OrderDishViewModel>();
                items.Add(m);
                items.AddRange(this.Dishes.GetPackageChildDishes(m.OrderDishId));
                refetch.ReFetch(items, this.Dishes, true, true);
                pitems.AddRange(items);
            }
            pitems.ForEach(o =>
            {
                OrderBiz.Instance.CalculateDishInfoAmount(o);
                if (o.IsDoneOrder)
                {
                    OrderBiz.Instance.UpdateOrderDish(o);
                }
            });

            ConsumptionOrder.UpdateOrderAmount(this.MainOrder.Order.OrderId);

            this.Refresh();

            return originalAmount != this.TotalObligationAmount;
        }

        public void RefreshAllAmount()
        {
            // Captured at entry so the last step can tell whether NeedPayAmount changed.
            decimal originalNeedPayAmount = this.Consumption.NeedPayAmount;
            decimal dishAmount = 0.00M;
            // For a settled bill the stored Consumption.NeedPayAmount replaces the summed payable
            // amount. The result is the amount owed minus ReceivedAmount, clamped to zero; e.g.
            // NeedPay 200 and received 250 gives 0. Nothing after this branch runs.
            if (this.IsSettled)
            {
                this.MinimumCharge = this.Orders.Sum(o => o.MinimumCharge);
                this.MinimumChargeOfFill = this.Orders.Sum(o => o.MinimumChargeOfFill);
                this.LastMinimumChargeOfFill = this.Orders.Sum(o => o.LastMinimumChargeOfFill);
                this.ServiceFee = this.Orders.Sum(o => o.ServiceFee);
                this.LastServiceFee = this.Orders.Sum(o => o.LastServiceFee);
                dishAmount = this.Orders.Sum(o => o.Order.DishSaleAmount);
                this.TotalPayableAmount = dishAmount + this.LastMinimumChargeOfFill + this.LastServiceFee;

                this.SmallAmount = this.Consumption.SmallAmount;
                this.TotalPayableAmount = this.Consumption.NeedPayAmount;

                this.TotalObligationAmount = 0.00M;
                this.TotalObligationAmount = this.TotalPayableAmount - ReceivedAmount;
                if (this.TotalObligationAmount < 0)
                {
                    this.TotalObligationAmount = 0.00M;
                }
                if (this.TotalObligationAmount < 0)
                {
                    this.TotalObligationAmount = 0.00M;
                }
                return;
            }

            // Because && binds tighter than ||, this runs for snack dining on a non-clone, or for
            // any group-buy snack order.
            if (Mode == SettleMode.SnackDining && !IsClone || MainOrder.Order.SnackType == (int)SnackOrderType.GroupBuy)
            {
                this.CalculateOrderAmountBySnack();
            }

            this.MinimumCharge = this.Orders.Sum(o => o.MinimumCharge);
            this.MinimumChargeOfFill = this.Orders.Sum(o => o.MinimumChargeOfFill);
            this.LastMinimumChargeOfFill = this.Orders.Sum(o => o.LastMinimumChargeOfFill);
            // In remittance mode, a positive ServiceFee already set is kept, and fees are summed
            // from the orders only when it is zero or less.
            if (Mode == SettleMode.Remittance)
            {
                //打款情况下计算服务费
                if (ServiceFee <= 0)
                {
                    this.ServiceFee = this.Orders.Sum(o => o.ServiceFee);
                    this.LastServiceFee = this.Orders.Sum(o => o.LastServiceFee);
                }
            }
            else
            {
                this.ServiceFee = this.Orders.Sum(o => o.ServiceFee);
                this.LastServiceFee = this.Orders.Sum(o => o.LastServiceFee);
            }
            dishAmount = this.Orders.Sum(o => o.Order.DishSaleAmount);
            this.TotalPayableAmount = dishAmount + this.LastMinimumChargeOfFill + this.LastServiceFee;

            /*
             1、应付金额 = 订单合计金额 - 优惠券金额 - 人工折扣 - 满减 + 小额免零差额；
            */

            //1、计算订单合计金额 - 优惠券金额
            decimal originalAmount = this.TotalPayableAmount - VoucherAmount;

            //1.2、计算小额免零金额
            decimal computedTotalAmount = originalAmount;
            if (NeedSmall)
            {
                computedTotalAmount = CalculateSmallAmount(originalAmount, diningConfig);
                this.SmallAmount = computedTotalAmount - originalAmount;
            }
            else
            {
                // Without rounding, the SmallAmount already stored is applied again unchanged.
                computedTotalAmount = this.SmallAmount + originalAmount;
            }

            this.TotalPayableAmount = computedTotalAmount + VoucherAmount;
            // Keeps the amount before the manual cut so the cut can be applied to a known base.
            TotalPayableAmountNotForManualCutAmount = TotalPayableAmount;

            this.TotalPayableAmount = TotalPayableAmountNotForManualCutAmount - Consumption.ManualCutMoney;

            // Payable is clamped to zero except for group-buy snack orders, which may go negative.
            if (this.TotalPayableAmount < 0 && this.MainOrder.Order.SnackType != (int)SnackOrderType.GroupBuy)
            {
                this.TotalPayableAmount = decimal.Zero;
            }

            // The full cut is recalculated before its amount is subtracted, so the fresh value is
            // used. Full cut and coupon are subtracted after the clamp, so payable can drop below
            // zero again here.
            this.CalculateFullCutAmount();
            this.TotalPayableAmount = this.TotalPayableAmount - Consumption.FullCutAmount - this.ConsumptionCouponAmount;

            this.CalculateTickPayment();

            // The amount owed is payable minus received, clamped to zero except for group-buy
            // orders.
            this.TotalObligationAmount = this.TotalPayableAmount - this.ReceivedAmount;

            if (this.TotalObligationAmount < 0 && this.MainOrder.Order.SnackType != (int)SnackOrderType.GroupBuy)
            {
                this.TotalObligationAmount = 0.00M;
            }

            // Order amounts are updated before AmountChanged fires, and the event fires only when
            // a handler is attached.
            UpdateOrdersAmount();
            if (this.AmountChanged != null)
            {
                this.AmountChanged();
            }

            // In continue-order mode on an unsettled bill, the consumption is saved only when
            // NeedPayAmount differs from its value at entry. Example: 150 at entry and 130 now
            // triggers the save.
            if (Mode == SettleMode.ContinueOrder && !IsSettled && originalNeedPayAmount != this.Consumption.NeedPayAmount)
            {
                UpdateConsumption(true);
            }
        }
    }
}
