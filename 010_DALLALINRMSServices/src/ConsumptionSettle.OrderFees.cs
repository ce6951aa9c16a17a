/*
 * Works out the settlement figures for each dining order of a consumption, and the whole-bill
 * full-cut discount. InitConsumption loads the consumption, its payments and its coupons, calls
 * RestorePaymentItem, and then calls CalculateOrderProperty. CalculateOrderProperty rolls dish
 * amounts up into each order and a discount percentage. In SettleAfterMinimumChargeTurnMarketing
 * mode it also sets the service fee and the minimum-charge fill, keeping the stored values once
 * IsSettled is true. The service-fee overloads pass through order, table type and people count,
 * and can fall back to a timer-based fee from CalculateTimerFee.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evt.Framework.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using ConsumptionPaymentBiz = DALLALIN.RMS.Business.ConsumptionPaymentBiz;

namespace DALLALIN.RMS.Services
{
    public partial class ConsumptionSettle : ConsumptionBase, ICloneable
    {
        /// <summary>
        /// 计算消费单相关属性
        /// </summary>
        public void CalculateOrderProperty()
        {
            // Each order's totals are plain sums over order.NotExistsPackageSubDishes, so any dish
            // not in that list adds nothing to the order-level amounts.
            Orders.ForEach(order =>
            {
                order.Order.DiscountAmount = order.NotExistsPackageSubDishes.Sum(o => o.DiscountAmount);
                order.Order.DishOrgSaleAmount = order.NotExistsPackageSubDishes.Sum(o => o.DishOrgSaleAmount);
                order.Order.DishSaleAmount = order.NotExistsPackageSubDishes.Sum(o => o.DishSaleAmount);
                order.Order.MemberPreferentialAmount = order.NotExistsPackageSubDishes.Sum(o => o.MemberPreferentialAmount);
                order.Order.PresentAmount = order.NotExistsPackageSubDishes.Sum(o => o.PresentAmount);
                order.Order.SpecialPreferentialAmount = order.NotExistsPackageSubDishes.Sum(o => o.SpecialPreferentialAmount);
                // Only dishes with a positive ReturnOrderDishId count as returned, and their
                // DishSaleAmount is what gets summed.
                order.Order.ReturnDishAmount = order.NotExistsPackageSubDishes.FindAll(t => t.ReturnOrderDishId > 0).Sum(o => o.DishSaleAmount);
                var totalAfterDiscountAmount = order.NotExistsPackageSubDishes.Sum(o => o.AfterDiscountAmount);
                // The discount base is the original sale amount less member, special and
                // other-dish preferential amounts. For example, 200 - 20 - 0 - 0 = 180.
                var totalDiscountedBaseAmount = order.Order.DishOrgSaleAmount - order.Order.MemberPreferentialAmount - order.Order.SpecialPreferentialAmount - order.OtherDishPreferentialAmount;
                if (totalDiscountedBaseAmount > 0)
                {
                    // The percentage is after-discount over base. With 162 after discount and a
                    // base of 180, this gives 162 / 180 * 100 = 90.
                    order.Order.Discount = totalAfterDiscountAmount / totalDiscountedBaseAmount * 100;
                }
                else
                {
                    // A zero or negative base would make the division meaningless or throw, so the
                    // order is treated as undiscounted at 100.
                    order.Order.Discount = 100;
                }
            });

            // Fees and minimum charge are recomputed only in this mode. In every other mode these
            // order fields are left as they are.
            if (Mode == SettleMode.SettleAfterMinimumChargeTurnMarketing)
            {
                Orders.ForEach(order =>
                {
                    // ServiceFee keeps the computed amount, while LastServiceFee is the amount
                    // charged. A free-service-fee consumption zeroes only the charged amount.
                    order.ServiceFee = IsSettled ? order.ServiceFee : CalculateServiceFee(order);
                    order.LastServiceFee = order.ServiceFee;
                    if (Consumption.IsFreeServiceFee == 1)
                    {
                        order.LastServiceFee = 0;
                    }

                    // This must run after LastServiceFee is set, because
                    // CalculateMinimumChargeOffsetAmount adds order.LastServiceFee when
                    // IsMinimumChargeIncludeServiceFree is true.
                    order.MinimumCharge = IsSettled ? order.MinimumCharge : CalculateMinimumCharge(order);
                    order.MinimumChargeOffsetAmount = IsSettled ? order.MinimumChargeOffsetAmount : CalculateMinimumChargeOffsetAmount(order);
                    order.MinimumChargeOfFill = IsSettled ? order.MinimumChargeOfFill : order.MinimumCharge - order.MinimumChargeOffsetAmount;
                    // The fill is never negative. With a minimum of 500 and an offset of 620, the
                    // fill is -120, which this step turns into 0.
                    if (order.MinimumChargeOfFill <= 0)
                    {
                        order.MinimumChargeOfFill = 0.00M;
                    }

                    order.LastMinimumChargeOfFill = order.MinimumChargeOfFill;
                    if (Consumption.IsFreeMinCharge == 1)
                    {
                        order.LastMinimumChargeOfFill = 0;
                    }

                    // The persisted order receives the charged values, and the Source* fields keep
                    // the amounts from before the free-fee and free-minimum waivers.
                    order.Order.MinimumCharge = order.MinimumCharge;
                    order.Order.FillMinimumCharge = order.LastMinimumChargeOfFill;
                    order.Order.SourceFillMinimumCharge = order.MinimumChargeOfFill;
                    order.Order.ServiceFee = order.LastServiceFee;
                    order.Order.SourceServiceFee = order.ServiceFee;
                    order.Order.OtherPreferentialAmount = order.OtherDishPreferentialAmount;
                });
            }
        }

        /// <summary>
        /// 计算订单的整单优惠情况
        /// </summary>
        private void CalculateFullCutAmount()
        {
            // Nothing is recalculated after settlement or when no full-cut is needed, so the
            // stored FullCutAmount is kept.
            if (IsSettled)
            {
                return;
            }

            if (!NeedFullCutAmount)
            {
                return;
            }

            if (Mode == SettleMode.SettleAfterMinimumChargeTurnMarketing
                || Mode == SettleMode.BeforePrepaidAmountTurnMarketing
                || Mode == SettleMode.SeparateTableSettleWithoutFee)
            {
                // The amount and activity are reset first, so a null full-cut result leaves both
                // at zero.
                Consumption.FullCutAmount = 0;
                Consumption.FullCutActivityId = 0;
                // ddcAmount totals the discount, special and member preferential amounts over all
                // orders, and is passed in alongside the payable base.
                var ddcAmount = Orders.Sum(o => o.Order.DiscountAmount);
                ddcAmount += Orders.Sum(o => o.Order.SpecialPreferentialAmount);
                ddcAmount += Orders.Sum(o => o.Order.MemberPreferentialAmount);
                // The base amount is TotalPayableAmount less the sale amount of dishes that are
                // not package children and have IsFreeDish equal to 3.
                var fullCutInfo = FullCutService.CreateNotTakeoutService(TotalPayableAmount - Dishes.Where(t => t.IsPackageDishChild == false && t.IsFreeDish == 3).Sum(t => t.DishSaleAmount),
                    LastServiceFee,
                    LastMinimumChargeOfFill,
                    ddcAmount,
                    NotExistsPackageSubDishes,
                    MemberCardInfo).GetFullCutResult();
                if (fullCutInfo != null)
                {
                    Consumption.FullCutAmount = fullCutInfo.FullCutAmount;
                    Consumption.FullCutActivityId = fullCutInfo.FullCutActivityId;
                }
            }
        }

        /// <summary>
        /// 计算最低消费抵扣金额
        /// </summary>
        /// <returns></returns>
        private decimal CalculateMinimumChargeOffsetAmount(DiningOrder order)
        {
            // The offset is the sum of qualifying dish sale amounts, plus the order's charged
            // service fee when the setting includes it.
            var total = 0.00M;
            var dishAmount = order.Dishes.Sum(dish =>
            {
                var baseDish = baseDishes.Find(d => d.DishId == dish.DishId);
                if (baseDish == null)
                {
                    return 0.00M;
                }

                // A dish counts toward the minimum only if its base dish is found, it is not a
                // package child, its StatusCode is non-zero, and its base dish has
                // EnabledMinCharge set to 1.
                if (dish.IsPackageDishChild || dish.StatusCode == 0 || baseDish.EnabledMinCharge != 1)
                {
                    return 0.00M;
                }

                return dish.DishSaleAmount;
            });

            if (IsMinimumChargeIncludeServiceFree)
            {
                total += order.LastServiceFee;
            }

            total += dishAmount;
            return total;
        }

        /// <summary>
        /// 计算最低消费
        /// </summary>
        /// <param name="order">订单</param>
        /// <returns>最低消费</returns>
        private decimal CalculateMinimumCharge(DiningOrder order)
        {
            decimal minimumChargeAmount = 0.00M;
            // If the table type is not found, or its type matches neither case, the minimum charge
            // is 0.
            var tableType = TableTypeBiz.Instance.FindDiningTableTypeById(order.Table.DiningTableTypeId);
            if (tableType != null)
            {
                switch (tableType.MinimumChargeType)
                {
                    case (int)TableTypeMinimumChargeType.Const:
                        minimumChargeAmount = minimumChargeAmount + tableType.MinimumCharge;
                        break;
                    case (int)TableTypeMinimumChargeType.PerPerson:
                        // A per-person minimum is rounded to two places. For example, 88.5 × 3
                        // people = 265.50.
                        minimumChargeAmount = minimumChargeAmount + ((tableType.MinimumCharge * order.Order.PeopleNum).ToFixed(2));
                        break;
                    default:
                        break;
                }
            }

            return minimumChargeAmount.ToFixed(2);
        }

        /// <summary>
        /// 计算服务费
        /// </summary>
        /// <param name="order">订单</param>
        private decimal CalculateServiceFee(DiningOrder order)
        {
            // This instance wrapper passes this settlement's IsServiceFreeUseDiscounted flag and
            // cached baseDishes into the static overloads.
            return CalculateServiceFee(order.Order, order.Dishes, order.Table.DiningTableTypeId, IsServiceFreeUseDiscounted, baseDishes, order.OrderTimers);
        }

        public static decimal CalculateServiceFee(DiningOrderInfo order,
            List<OrderDishViewModel> dishes,
            int tableTypeId,
            bool isServiceFreeUseDiscounted,
            List<DishInfo> baseDishes,
            List<DiningOrderTimerInfo> orderTimers)
        {
            decimal serviceFeeAmount = 0.00M;
            // A null order gives a fee of 0. When baseDishes is null, the full dish list is loaded
            // from DishBiz before the table type is looked up by id.
            if (order == null)
            {
                return serviceFeeAmount;
            }

            if (baseDishes == null)
            {
                baseDishes = DishBiz.Instance.FindAllDishList();
            }

            var tableType = TableTypeBiz.Instance.FindDiningTableTypeById(tableTypeId);
            return CalculateServiceFee(order, dishes, tableType, isServiceFreeUseDiscounted, baseDishes, orderTimers);
        }

        public static decimal CalculateServiceFee(DiningOrderInfo order,
            List<OrderDishViewModel> dishes,
            DiningTableTypeInfo tableType,
            bool isServiceFreeUseDiscounted,
            List<DishInfo> baseDishes,
            List<DiningOrderTimerInfo> orderTimers,
            bool timerAutoStop = false)
        {
            decimal serviceFeeAmount = 0.00M;
            if (order == null)
            {
                return serviceFeeAmount;
            }

            // This overload only pulls PeopleNum and DishSaleAmount from the order. The last
            // overload does the actual calculation.
            serviceFeeAmount = CalculateServiceFee(order.PeopleNum, order.DishSaleAmount, dishes, tableType, isServiceFreeUseDiscounted, baseDishes,
                orderTimers, timerAutoStop);
            return serviceFeeAmount;
        }

        public static decimal CalculateServiceFee(int peopleNum, decimal dishSaleAmount,
            List<OrderDishViewModel> dishes,
            DiningTableTypeInfo tableType,
            bool isServiceFreeUseDiscounted,
            List<DishInfo> baseDishes,
            List<DiningOrderTimerInfo> orderTimers,
            bool timerAutoStop = false)
        {
            decimal serviceFeeAmount = 0.00M;
            if (baseDishes == null)
            {
                baseDishes = DishBiz.Instance.FindAllDishList();
            }

            var allowServiceFee = false;
            // The presence of any order timer makes the timer fee a candidate before the table
            // type is examined.
            allowServiceFee = orderTimers != null && orderTimers.Count > 0;

            if (tableType != null)
            {
                switch (tableType.TypeFeeCalculateType)
                {
                    case (int)TableTypeFeeCalculateType.Const:
                        serviceFeeAmount = serviceFeeAmount + tableType.TypeFee;
                        break;
                    case (int)TableTypeFeeCalculateType.PerPerson:
                        // For example, 4 people at a TypeFee of 10 gives 40.
                        serviceFeeAmount = serviceFeeAmount + (peopleNum * tableType.TypeFee);
                        break;
                    case (int)TableTypeFeeCalculateType.Rate:
                        // The percentage applies only with dishes and a positive rate; otherwise
                        // the fee stays zero.
                        if (dishes != null && dishes.Count > 0 && tableType.TypeFee > 0)
                        {
                            //判断桌台是否启用优惠后金额来计算服务费
                            if (isServiceFreeUseDiscounted)
                            {
                                //计算菜品优惠后的总金额
                                var totalAmountAfterDiscount = dishes
                                    .FindAll(o => o.DishProperty != 2 && baseDishes.Exists(t => t.DishId == o.DishId && t.IsServiceFee == 1))
                                    .Sum(o => o.DishSaleAmount);
                                serviceFeeAmount += totalAmountAfterDiscount * tableType.TypeFee / 100;
                            }
                            else
                            {
                                List<OrderDishViewModel> serviceFeeDishes = dishes.FindAll(o => o.DishProperty != 2 && baseDishes.Exists(t => t.DishId == o.DishId && t.IsServiceFee == 1));
                                // When the give_money_service_fee setting is not "1", presented
                                // amounts are taken out of the base. With an original amount of
                                // 300 and 50 presented at 10%, the fee is 25.
                                bool isPresentIncluded = new SystemKeyValueCollect()["give_money_service_fee"].Equals("1");
                                decimal serviceFeeBaseAmount = serviceFeeDishes.Sum(o => o.DishOrgSaleAmount);
                                if (!isPresentIncluded)
                                {
                                    serviceFeeBaseAmount -= serviceFeeDishes.Sum(o => o.PresentAmount);
                                }

                                serviceFeeAmount += serviceFeeBaseAmount * tableType.TypeFee / 100;
                            }
                        }

                        break;
                    case (int)TableTypeFeeCalculateType.TimeCharges: //计时收费
                        // Time charging only marks the timer fee as allowed. CalculateTimerFee
                        // still returns 0 when there are no timers.
                        allowServiceFee = true;
                        break;
                }

                // The timer fee is used only when the table-type fee came out as 0. With no table
                // type, the presence of timers alone decides whether it is used.
                allowServiceFee = serviceFeeAmount == 0 && allowServiceFee; //在计时收费和菜品倍率时服务费为0，尝试启用计时收费
            }

            if (allowServiceFee)
            {
                // The timer fee replaces the fee, rather than being added to it.
                serviceFeeAmount = CalculateTimerFee(orderTimers, dishSaleAmount, tableType, timerAutoStop);
            }

            return serviceFeeAmount.ToFixed(2);
        }

        /// <summary>
        /// If any timer spans more than calculateMaxHours (4320 by default), the whole fee is 0.
        /// With no timers, the fee is also 0.
        /// </summary>
        public static decimal CalculateTimerFee(List<DiningOrderTimerInfo> orderTimers, decimal dishSaleAmount, DiningTableTypeInfo tableType, bool timerAutoStop = false, int calculateMaxHours = 4320)
        {
            decimal fee = 0m;
            if (orderTimers != null && orderTimers.Count > 0)
            {
                if (timerAutoStop)
                {
                    // This changes the caller's timer objects. Each running timer (IsStop 0) gets
                    // the current time as its EndTime, and formatting then parsing drops the
                    // seconds.
                    orderTimers.ForEach(o =>
                    {
                        if (o.IsStop == 0)
                        {
                            o.EndTime = DateTime.Parse(RMSDateTime.Now.ToString("yyyy-MM-dd HH:mm"));
                        }
                    });
                }

                foreach (var ts in orderTimers)
                {
                    if ((ts.EndTime - ts.BeginTime).TotalHours > calculateMaxHours)
                    {
                        return decimal.Zero;
                    }
                }

                // TimingChargeService turns the sale amount, table type and timers into
                // RealAmount, which is returned as the fee.
                var timingCharge = new TimingChargeService(dishSaleAmount, tableType, orderTimers);
                fee = timingCharge.RealAmount;
                LogUtil.Debug(string.Format("计时监测:服务费:{0}", fee));
            }

            return fee;
        }

        public void InitConsumption()
        {
            // IsReSettle is cleared first, so it ends up true only when the loaded consumption has
            // a positive ReSettleCount.
            IsReSettle = false;
            // The consumption is found through the main order's WholeBillId. A missing record
            // stops settlement with a MessageException.
            Consumption = Business.ConsumptionBiz.Instance.Get(MainOrder.Order.WholeBillId);
            if (Consumption == null)
            {
                throw new MessageException("获取消费单失败，可能是因为脏数据造成！");
            }

            if (Consumption.ReSettleCount > 0)
            {
                IsReSettle = true;
            }

            // Payments and coupon details are loaded before RestorePaymentItem is called, and the
            // order properties are calculated last.
            ConsumptionPayments = ConsumptionPaymentBiz.Instance.GetByConsumptionId(MainOrder.Order.WholeBillId, false);
            ConsumptionCouponDetails = Business.ConsumptionBiz.Instance.FindConsumptionCoupons(Consumption.ConsumptionId);
            RestorePaymentItem();

            CalculateOrderProperty();
        }
    }
}
