/*
 * Sums every sub-bill's amounts into the consumption and splits the paid amounts back over the
 * sub-bills. It also keeps the automatic and manual round-off promotions and handles dish-editing
 * operations for package, spec, feeding and cooking items. CalcConsumptionInfo drives each
 * sub-bill through item building, amount calculation, coupon pay reconciliation and recalculation,
 * then re-sums the totals from zero. Round-off lives as entries in ConsumptionPromos keyed by
 * POS_AUTO_ROUNDOFF or POS_MANUAL_ROUNDOFF. The editing methods find the sub-bill that owns each
 * matching item, pass the change to it, and finish with CalcConsumptionAmount(false, false, false,
 * false). The two round-off query methods work on a clone, so their trial calculation leaves this
 * instance unchanged.
 */
using MessagePack;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Exceptions;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{
    /// <summary>
    /// 消费单金额计算
    /// </summary>
    public partial class ConsumptionLogic
    {
        #region 构造

        private void CalcConsumptionInfo()
        {
            // Item extensions are built for every sub-bill before any amount is calculated, so the
            // calculation below sees them.
            Orders.ForEach(item => item.BuildItemExtends());

            //计算子账单金额
            Orders.ForEach((item) =>
            {
                item.CalcOrderAmount();
            });

            //优惠券优惠金额僵尸分摊计算
            foreach (var item in Pays)
            {
                // Every pay goes through coupon reconciliation, not only successful ones. This
                // step runs after the first sub-bill calculation and before
                // RecalculateOrderAmount, which is where its effect is summed.
                CalcThirdCouponPayReconciled(item.Pay);
            }

            //账单汇总
            Orders.ForEach((item) =>
            {
                item.RecalculateOrderAmount();
            });

            //重置账单账单金额，准备重新计算
            Consumption.FinalTaxAmount = 0;
            // Because every summed field starts again from zero, calling this method more than
            // once does not double the totals.
            Consumption.ItemActualAmount = 0;
            Consumption.ItemIncomeAmount = 0;
            Consumption.ItemOriginSaleAmount = 0;
            Consumption.ItemPromoAmount = 0;
            Consumption.ItemTotalPromoAmount = 0;
            Consumption.OriginalTaxAmount = 0;
            Consumption.PresentAmount = 0;
            Consumption.ReturnDishAmount = 0;
            Consumption.ServiceActualAmount = 0;
            Consumption.ServiceIncomeAmount = 0;
            Consumption.ServiceOriginAmount = 0;
            Consumption.ServicePromoAmount = 0;
            Consumption.ServiceTotalPromoAmount = 0;
            Consumption.TotalActualAmount = 0;
            Consumption.TotalIncomeAmount = 0;
            Consumption.TotalOriginAmount = 0;
            Consumption.TotalPromoAmountExcludeOther = 0;
            Consumption.ServicePayPromoAmount = 0;
            Consumption.ItemPayPromoAmount = 0;
            Consumption.TotalPromoAmount = 0;
            Consumption.OverflowIncomeAmount = 0;
            Consumption.PrepareAmount = 0;
            // Cleared here and set again from the pays further down.
            Consumption.IsReconciliation = (int)YesOrNo.No;
            // An end time at or before MinDateTime counts as unset and gives 0 minutes. Otherwise
            // the minutes are truncated, so 95.7 minutes becomes 95.
            Consumption.TotalMinutes = Consumption.EndTime <= MinDateTime ? 0 :
                (int)(Consumption.EndTime - Consumption.BeginTime).TotalMinutes;
            // Remarks from all sub-bills are joined with commas, in Orders order.
            Consumption.Remark = string.Join(",", Orders.SelectMany(item => item.Order.RemakList));

            // The consumption's fee list concatenates every sub-bill's FeeList. A sub-bill with no
            // ServiceFeeExtraVm adds nothing.
            Consumption.RefreshExtra(new ServiceFeeExtraVModel
            {
                FeeList = Orders.SelectMany(item => item.Order.ServiceFeeExtraVm?.FeeList ?? new List<ServiceFeeExtraVModelDetail>()).ToList(),
            });

            // The main sub-bill is flagged before the loop, and every other sub-bill, compared by
            // Id, is flagged No inside it.
            MainOrder.Order.IsGroupMain = (int)YesOrNo.Yes;
            foreach (var item in Orders)
            {
                Consumption.FinalTaxAmount += item.Order.FinalTaxAmount;
                Consumption.ItemActualAmount += item.Order.ItemActualAmount;
                Consumption.ItemIncomeAmount += item.Order.ItemIncomeAmount;
                Consumption.ItemOriginSaleAmount += item.Order.ItemOriginSaleAmount;
                Consumption.ItemPromoAmount += item.Order.ItemPromoAmount;
                Consumption.ItemTotalPromoAmount += item.Order.ItemTotalPromoAmount;
                Consumption.OriginalTaxAmount += item.Order.OriginalTaxAmount;
                Consumption.PresentAmount += item.Order.PresentAmount;
                Consumption.ReturnDishAmount += item.Order.ReturnDishAmount;
                Consumption.ServiceActualAmount += item.Order.ServiceActualAmount;
                Consumption.ServiceIncomeAmount += item.Order.ServiceIncomeAmount;
                Consumption.ServiceOriginAmount += item.Order.ServiceOriginAmount;
                Consumption.ServicePromoAmount += item.Order.ServicePromoAmount;
                Consumption.ServiceTotalPromoAmount += item.Order.ServiceTotalPromoAmount;
                Consumption.TotalActualAmount += item.Order.TotalActualAmount;
                Consumption.TotalIncomeAmount += item.Order.TotalIncomeAmount;
                Consumption.TotalOriginAmount += item.Order.TotalOriginAmount;
                Consumption.TotalPromoAmount += item.Order.TotalPromoAmount;
                Consumption.TotalPromoAmountExcludeOther += item.Order.TotalPromoAmountExcludeOther;
                Consumption.ServicePayPromoAmount += item.Order.ServicePayPromoAmount;
                Consumption.ItemPayPromoAmount += item.Order.ItemPayPromoAmount;
                Consumption.OverflowIncomeAmount += item.Order.OverflowIncomeAmount;
                Consumption.PrepareAmount += item.Order.PrepareAmount;
                if (item.Order.Id != MainOrder.Order.Id)
                {
                    item.Order.IsGroupMain = (int)YesOrNo.No;
                }

                // Yes when any fee of this sub-bill is charged by consumption time.
                item.Order.HasTimerCharge = item.OrderFees.Exists(i => i.ServiceFeeType == ServiceFeePlanType.ByConsumptionTime) ? (int)YesOrNo.Yes : (int)YesOrNo.No;
                item.Order.TotalMinutes = item.Order.EndTime <= MinDateTime ? 0 :
                    (int)(item.Order.EndTime - item.Order.BeginTime).TotalMinutes;
            }

            // Third-party takeout keeps its own OrderType; every other order type is copied from
            // the main sub-bill.
            if (Consumption.OrderProperty != OrderPropertyType.ThirdTakeout)
            {
                Consumption.OrderType = MainOrder.Order.OrderType;
            }
            Consumption.HasTimerCharge = Orders.Any(order => order.Order.HasTimerCharge == (int)YesOrNo.Yes) ? (int)YesOrNo.Yes : (int)YesOrNo.No;
            // GetReturnStatus works on the consumption's items, and its result is copied to every
            // sub-bill so all share one return status.
            GetReturnStatus(Consumption, OrderItems);
            foreach (var item in Orders)
            {
                item.Order.ReturnStatus = Consumption.ReturnStatus;
            }

            //账单异常标记
            List<string> exceptionFlag = new List<string>();
            // Each sub-bill appends its flags to the shared list, which is then joined with
            // commas.
            Orders.ForEach(item => item.AddExceptionFlag(exceptionFlag));
            Consumption.ExceptionFlag = string.Join(",", exceptionFlag);

            //计算支付金额
            var listPays = Pays.Where(item => item.Pay.IsSuccessPay);

            // Yes only when every pay, including failed ones, is reconciled. With no pays at all,
            // All returns true and the flag is Yes.
            Consumption.IsReconciliation = Pays.All(pay => pay.Pay.IsReconciliation == (int)YesOrNo.Yes) ? (int)YesOrNo.Yes : (int)YesOrNo.No;
            foreach (var item in Orders)
            {
                item.Order.IsReconciliation = Consumption.IsReconciliation;
            }
            // Paid totals count successful pays only. PaidPromoAmount is the part of PaidAmount
            // not counted as income.
            Consumption.PaidAmount = listPays.Sum(item => item.Pay.PaidAmount);
            Consumption.PaidIncomeAmount = listPays.Sum(item => item.Pay.PaidIncomeAmount);
            Consumption.PaidPromoAmount = Consumption.PaidAmount - Consumption.PaidIncomeAmount;
            // At most the first 12 successful pays are serialized, as name and amount pairs.
            Consumption.PaidDesc = SystemJsonConvert.Serialize(listPays.Take(12).Select(item => new ConsumptionPaidDescVModel
            {
                Name = item.Pay.PaymentName,
                Amount = item.Pay.PaidAmount,
            }));

            // When the actual total is zero or less, no sub-bill paid amounts are set here. This
            // also keeps the division below from dividing by zero.
            if (Consumption.TotalActualAmount > 0)
            {
                if (IsGroupOrder)
                {
                    decimal totalPaidReconArmount = Consumption.PaidAmount;
                    decimal totalPaidReconInCome = Consumption.PaidIncomeAmount;
                    foreach (var item in Orders)
                    {
                        // Each sub-bill's share is its actual amount over the consumption's, fixed
                        // to two decimals, and the remainders count down. For three equal
                        // sub-bills and 10.00 paid, each gets a third of 10 fixed to two decimals.
                        // If each becomes 3.33, 0.01 is left over.
                        decimal childRate = item.Order.TotalActualAmount / Consumption.TotalActualAmount;
                        item.Order.PaidAmount = (childRate * totalPaidReconArmount).ToFixed(2);
                        item.Order.PaidIncomeAmount = (childRate * totalPaidReconInCome).ToFixed(2);
                        item.Order.PaidPromoAmount = item.Order.PaidAmount - item.Order.PaidIncomeAmount;
                        totalPaidReconArmount -= item.Order.PaidAmount;
                        totalPaidReconInCome -= item.Order.PaidIncomeAmount;
                    }

                    // The leftover from two-decimal fixing is added to the first sub-bill in
                    // Orders, so the sub-bill paid amounts add back to the consumption totals.
                    if (totalPaidReconArmount != 0 || totalPaidReconInCome != 0)
                    {
                        var order = Orders.FirstOrDefault();
                        order.Order.PaidAmount += totalPaidReconArmount;
                        order.Order.PaidIncomeAmount += totalPaidReconInCome;
                        order.Order.PaidPromoAmount = order.Order.PaidAmount - order.Order.PaidIncomeAmount;
                    }
                }
                else
                {
                    // With a single bill the main sub-bill takes the consumption's paid figures
                    // unchanged.
                    MainOrder.Order.PaidAmount = Consumption.PaidAmount;
                    MainOrder.Order.PaidIncomeAmount = Consumption.PaidIncomeAmount;
                    MainOrder.Order.PaidPromoAmount = Consumption.PaidPromoAmount;
                }
            }
        }

        #endregion

        #region 操作

        /// <summary>
        /// 创建单品活动（自动）
        /// </summary>
        private void CreateItemPlaySaleOrderPromo()
        {
            // Only promos whose PromoInfoVm has no NotUseReason are applied. The loop walks a
            // ToList snapshot, not ConsumptionPromos itself.
            foreach (var promo in ConsumptionPromos.Where(item => string.IsNullOrEmpty(item.ExtraVm.PromoInfoVm?.NotUseReason)).ToList())
            {
                ApplyRoundOffPromo(promo);
            }
        }

        /// <summary>
        /// 自动抹零
        /// </summary>
        private void CreateAutoRoundoff()
        {
            // For third-party takeout, and when auto round-off was revoked, the method returns
            // early. Any existing round-off promo and AutoRoundoffAmount are then left as they
            // are.
            if (Consumption.OrderProperty == OrderPropertyType.ThirdTakeout)
            {
                return;
            }
            var items = OrderItems;
            var fees = OrderFees;
            if (Consumption.BizExtraVm.HasRevokeAutoRoundOff)
            {
                return;
            }
            //优惠明细
            var listPromos = ConsumptionPromos;

            // Rule None clears both the amount and any earlier auto round-off promo. Every other
            // rule computes a new round-off from the current total.
            switch (autoRoundoffRule)
            {
                case AutoRoundOffRule.None:
                    Consumption.AutoRoundoffAmount = 0;
                    //清除之前自动抹零的优惠
                    ConsumptionPromos.RemoveAll(item => item.PromoCode == PromotionCode.POS_AUTO_ROUNDOFF);
                    break;
                default:
                    //获取抹零的优惠明细
                    var promo = listPromos.FirstOrDefault(item => item.PromoCode == PromotionCode.POS_AUTO_ROUNDOFF);

                    PromoAutoRoundoffVModel autoRoundoff = null;
                    if (promo != null)
                    {
                        autoRoundoff = CastToPromoVM(promo) as PromoAutoRoundoffVModel;
                    }

                    // The base is the actual amount of every sub-bill (summed dishes not returned
                    // plus fees), taken after promotions and before rounding.
                    var totalActuallAmount = Orders.Sum(item => item.Order.TotalActualAmount); //抹零前金额


                    var newRoundoff = RoundoffValue(autoRoundoffRule, totalActuallAmount);//计算出的新抹零

                    var totalRoundoffFee = totalActuallAmount - newRoundoff; //需要进行的总抹零费

                    Consumption.AutoRoundoffAmount = totalRoundoffFee;

                    // When the existing promo was made for the same pre-round total and the same
                    // round-off, that same entry is applied again instead of being replaced.
                    if (autoRoundoff != null && autoRoundoff.OriginAmount == totalActuallAmount &&
                        autoRoundoff.RoundoffAmount == totalRoundoffFee)
                    {
                        ApplyRoundOffPromo(promo);
                        break;
                    }
                    // Otherwise old entries are removed, and a new one is added only for a
                    // non-zero difference. For example, RemoveJiao on 128.65 leaves 128, so 0.65
                    // is rounded off.
                    ConsumptionPromos.RemoveAll(item => item.PromoCode == PromotionCode.POS_AUTO_ROUNDOFF);

                    if (totalRoundoffFee != 0)
                    {
                        autoRoundoff = new PromoAutoRoundoffVModel();
                        var addPromo = CreateOrderPromo(autoRoundoff);
                        // The round-off counts as both the promo's total and its item promo
                        // amount.
                        addPromo.TotalPromoAmount = addPromo.ItemPromoAmount = totalRoundoffFee;
                        autoRoundoff.RoundoffAmount = totalRoundoffFee;
                        autoRoundoff.OriginAmount = totalActuallAmount;
                        ConsumptionPromos.Add(addPromo);
                        ApplyRoundOffPromo(addPromo);
                    }
                    break;
            }
        }

        /// <summary>
        /// 根据抹零规则计算抹零值
        /// </summary>
        /// <param name="rule"></param>
        /// <param name="amount"></param>
        /// <returns></returns>
        private decimal RoundoffValue(AutoRoundOffRule rule, decimal amount)
        {
            // Returns the amount kept, not the amount removed. For 12.37: RemoveFei gives 12.3,
            // RemoveJiao 12, Remove5Jiao floor(24.74)/2 = 12, RoundFei 12.4, RoundJiao 12. A rule
            // not listed returns the amount unchanged. Because RoundFei and RoundJiao can round
            // up, 12.35 under RoundFei gives 12.4, and the caller's difference is -0.05.
            decimal value = amount;
            switch (rule)
            {
                case AutoRoundOffRule.None:
                    break;
                case AutoRoundOffRule.RemoveFei:
                    value = Math.Floor(value * 10) / 10;
                    break;
                case AutoRoundOffRule.RemoveJiao:
                    value = Math.Floor(value);
                    break;
                case AutoRoundOffRule.Remove5Jiao:
                    value = Math.Floor(value * 2) / 2;
                    break;
                case AutoRoundOffRule.RoundFei:
                    value = Math.Round(value, 1, MidpointRounding.AwayFromZero);
                    break;
                case AutoRoundOffRule.RoundJiao:
                    value = Math.Round(value, 0, MidpointRounding.AwayFromZero);
                    break;
            }
            return value;
        }
        #endregion

        #region 扩展方法
        /// <summary>
        /// 创建整单优惠（手）
        /// </summary>
        /// <param name="param"></param>
        public void CreateManualRoundoff(ManualRoundoffParamVModel param)
        {
            // Any existing whole-order manual round-off is removed and the bill recalculated
            // first, so the check and OriginAmount use the total without it. If the check throws,
            // the old promo has already been removed.
            ConsumptionPromos.RemoveAll(item => item.PromoCode == PromotionCode.POS_MANUAL_ROUNDOFF && item.PromoDimension == PromoDimensionType.WholeOrder);
            CalcConsumptionAmount(false, false, false, false);
            if (param.Amount > Consumption.TotalActualAmount)
            {
                throw new BusinessLogicException("抹零金额异常，不能超过结算金额");
            }
            var roundoffVM = new PromoManualRoundoffVModel();
            var order = CreateOrderPromo(roundoffVM);
            order.TotalPromoAmount = order.ItemPromoAmount = param.Amount;
            roundoffVM.RoundoffAmount = param.Amount;
            // OriginAmount is the total from the first recalculation, before this round-off.
            roundoffVM.OriginAmount = Consumption.TotalActualAmount;
            order.AuthId = param.AuthId;
            order.AuthName = param.AuthName;
            order.CreatedBy = param.OperatorId;
            order.CreatedName = param.OperatorName;
            // The second recalculation is what applies the new promo to the totals.
            order.IsManual = 1;
            ConsumptionPromos.Add(order);
            CalcConsumptionAmount(false, false, false, false);
        }

        /// <summary>
        /// 执行整单计算-得到最大可抹零金额
        /// </summary>
        /// <returns>最大可抹零金额</returns>
        public decimal GetMaxCanRoundoffAmount()
        {
            // The clone takes the manual round-off removal and recalculation. The result is that
            // total, without manual round-off, minus the clone's PrepareAmount.
            var clone = DeepCloneShallow();
            clone.ConsumptionPromos.RemoveAll(item => item.PromoCode == PromotionCode.POS_MANUAL_ROUNDOFF);
            clone.CalcConsumptionAmount(false, false, false, false);
            return clone.Consumption.TotalActualAmount - clone.PrepareAmount;
        }

        /// <summary>
        /// 执行整单计算-得到各抹零方式抹零金额
        /// </summary>
        public Dictionary<string, decimal> GetManualAllowRoundoffAmounts()
        {
            var clone = DeepCloneShallow();
            clone.ConsumptionPromos.RemoveAll(item => item.PromoCode == PromotionCode.POS_MANUAL_ROUNDOFF);
            clone.CalcConsumptionAmount(false, false, false, false);
            var roundOffWays = new Dictionary<string, decimal>();
            var TotalActualAmount = clone.Consumption.TotalActualAmount;
            // The prepare amount is read from this instance, not from the clone.
            var prepareAmount = PrepareAmount;
            //优惠后金额要大于预结账金额；且要低于整单实收金额，否则计算无意义
            if (TotalActualAmount <= prepareAmount || TotalActualAmount - Math.Floor(TotalActualAmount * 0.1M) * 10 < prepareAmount)
            {
                return new Dictionary<string, decimal>();
            }
            // Keys are way labels, and values are the amount each way removes. For 128.65: 抹分
            // 0.05, 抹角 0.65, 抹五角 128.65 - 128.5 = 0.15, 抹元 8.65.
            var amount = TotalActualAmount.ToFixed(2);
            roundOffWays.Add("抹分", TotalActualAmount - Math.Floor(amount * 10) / 10);//精确到角去掉
            // A way is skipped when its removed amount equals one already listed. For 128.05, 抹角
            // and 抹五角 both remove 0.05, the same as 抹分, so only 抹分 0.05 and 抹元 8.05 remain.
            if (!roundOffWays.ContainsValue(TotalActualAmount - Math.Floor(amount)))
            {
                roundOffWays.Add("抹角", TotalActualAmount - Math.Floor(amount));//精确到元去掉
            }

            if (!roundOffWays.ContainsValue(TotalActualAmount - Math.Floor(amount * 2) / 2))//精确到五角去掉
            {
                roundOffWays.Add("抹五角", TotalActualAmount - Math.Floor(amount * 2) / 2);//精确到五角去掉
            }
            if (!roundOffWays.ContainsValue(TotalActualAmount - Math.Floor(amount * 0.1M) * 10))
            {
                roundOffWays.Add("抹元", TotalActualAmount - Math.Floor(amount * 0.1M) * 10);//精确到十元去掉
            }



            // Zero or negative ways are dropped. For 120.00, 抹分 is 0 and the rest are duplicates
            // of it, so the result is empty.
            foreach (var roundoffWay in roundOffWays.Where(item => item.Value <= 0).Select(item => item.Key).ToList())
            {
                roundOffWays.Remove(roundoffWay);
            }
            return roundOffWays;
        }

        /// <summary>
        /// 更换套餐
        /// </summary>
        /// <param name="packageGroupUniFlag">套餐分组标识</param>
        /// <param name="packageItems">换单后套餐子项</param>
        public void ChangePackage(string packageGroupUniFlag, List<OrderItemData> packageItems)
        {
            // Each package main line in the group is replaced in the sub-bill that holds it. Each
            // call gets its own deep copy of packageItems. The recalculation runs even when
            // nothing matched.
            var item = OrderItems.Where(item =>
                item.GroupUniFlag == packageGroupUniFlag &&
                item.PackageFlag == OrderDishPackageFlag.Main);
            if (item.Any())
            {
                foreach (var packageItem in item)
                {
                    // The found sub-bill is used without a null check, so every matched line must
                    // belong to one of Orders.
                    var childOrder = Orders.FirstOrDefault(order => order.OrderItems.Exists(o => o.Id == packageItem.Id));
                    childOrder.ChangeOrderItemPackageMain(packageItem.Id, ObjectCopyUtil.DeepCloneByEmit(packageItems));
                }
            }
            CalcConsumptionAmount(false, false, false, false);
        }

        /// <summary>
        /// 判断菜品是否沽清
        /// </summary>
        /// <param name="item"></param>
        /// <param name="listSaleOutDishes"></param>
        /// <returns></returns>
        public bool IsDishSaleOut(OrderItemData item, List<SaleOutVModel> listSaleOutDishes)
        {
            // A null or empty sold-out list means nothing is sold out.
            if (listSaleOutDishes == null || listSaleOutDishes.Count < 1)
            {
                return false;
            }
            // A dish entry matches when both its ParentId and ObjectId equal the dish's ItemId, or
            // when its ObjectId equals this line's Id.
            var saleoutDish = listSaleOutDishes.Find(x => x.ObjectType == (int)SaleoutObjectType.Dish
                                                    && ((x.ParentId == item.ItemId && x.ObjectId == item.ItemId) || x.ObjectId == item.Id));
            if (saleoutDish == null)
            {
                return false;
            }
            // SubstractNum is called on a deep clone, not on the entry held in the list.
            var tempSaleoutDish = saleoutDish.DeepCloneByEmit();
            // Cart items with the same dish or the same spec are counted together with this item's
            // quantity.
            var qty = GetShopCartItems().Where(x => x.ItemId == item.ItemId || x.SpecId == item.SpecId)
                                  .Sum(x => x.ItemNum);
            // The test quantity is this line's count plus the cart's matching count. A line of 2
            // with 3 in the cart is tested against 5, and a true Item1 means sold out.
            if (tempSaleoutDish.SubstractNum(DateTime.Now, item.ItemNum + qty, true).Item1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 套餐换单变化菜品口味做法
        /// </summary>
        /// <param name="groupUniFlag"></param>
        /// <param name="param">菜品做法口味</param>
        public void ChangeOrderItemSpec(string groupUniFlag, ChangeOrderItemSpecParamVModel param)
        {
            // The same spec change goes to every dish line sharing the group flag, each through
            // its owning sub-bill.
            var items = OrderItems.Where(item =>
                                   item.GroupUniFlag == groupUniFlag &&
                                   item.ItemType == OrderDishItemType.Dish);
            if (items.Any())
            {
                foreach (var item in items)
                {
                    var childOrder = Orders.FirstOrDefault(order => order.OrderItems.Exists(o => o.Id == item.Id));
                    childOrder.ChangeOrderItemSpec(item.Id, param);
                }
            }
            CalcConsumptionAmount(false, false, false, false);
        }

        /// <summary>
        /// 修改菜品标签数量
        /// </summary>
        /// <param name="itemGroupUniFlag">子项分组唯一标识</param>
        /// <param name="feedingGroupUniFlag">标签分组唯一标识</param>
        /// <param name="type">操作类型 1减 2加</param>
        /// <returns></returns>
        /// <exception cref="BusinessLogicException"></exception>
        public List<OrderItemData> ChangeOrderItemFeedingNum(string itemGroupUniFlag, string feedingGroupUniFlag, int type, DishMustRequestExtraVModel mustRequestExtraVm)
        {
            // Every dish line in the item group is changed through its owning sub-bill. The
            // feeding line is the first item, across all sub-bills, with the feeding group flag,
            // and the found line is used without a null check.
            var items = OrderItems.Where(item =>
                                    item.GroupUniFlag == itemGroupUniFlag &&
                                    item.ItemType == OrderDishItemType.Dish);
            if (items.Any())
            {
                foreach (var item in items)
                {
                    var childOrder = Orders.FirstOrDefault(order => order.OrderItems.Exists(o => o.Id == item.Id));
                    var feedItem = OrderItems.FirstOrDefault(item => item.GroupUniFlag == feedingGroupUniFlag);
                    childOrder.ChangeOrderItemFeedingNum(item.Id, feedItem.Id, type, mustRequestExtraVm);
                }
            }
            CalcConsumptionAmount(false, false, false, false);
            // The group's lines are read after recalculation, so they carry updated amounts.
            return GetOrderItemByUniFlag(itemGroupUniFlag);
        }

        /// <summary>
        /// 添加菜品做法或标签
        /// </summary>
        /// <param name="groupUniFlag">子项分组唯一标识</param>
        /// <param name="compItem">添加项</param>
        /// <param name="mustRequestExtraVm"></param>
        /// <returns></returns>
        /// <exception cref="BusinessLogicException"></exception>
        public List<OrderItemData> AddOrderItemCookingOrFeeding(string groupUniFlag, OrderItemData compItem, DishMustRequestExtraVModel mustRequestExtraVm)
        {
            // Wraps the single item and uses the list overload, including its rule that dish items
            // return null.
            return AddOrderItemCookingOrFeeding(groupUniFlag, new List<OrderItemData> { compItem }, mustRequestExtraVm);
        }
        /// <summary>
        /// 添加菜品做法或标签
        /// </summary>
        /// <param name="groupUniFlag">子项分组唯一标识</param>
        /// <param name="compItems">添加项</param>
        /// <returns></returns>
        /// <exception cref="BusinessLogicException"></exception>
        public List<OrderItemData> AddOrderItemCookingOrFeeding(string groupUniFlag, List<OrderItemData> compItems, DishMustRequestExtraVModel mustRequestExtraVm)
        {
            // Any item that is a dish rather than a cooking or feeding item makes the whole call
            // return null, and nothing is added.
            if (compItems.Any(x => x.ItemType == OrderDishItemType.Dish))
            {
                return null;
            }
            var items = OrderItems.Where(item =>
                                   item.GroupUniFlag == groupUniFlag &&
                                   item.ItemType == OrderDishItemType.Dish);
            if (items.Any())
            {
                foreach (var item in items)
                {
                    var childOrder = Orders.FirstOrDefault(order => order.OrderItems.Exists(o => o.Id == item.Id));
                    foreach (var compItem in compItems)
                    {
                        // Each dish line gets its own clone with a fresh snowflake Id, so no two
                        // lines share an added item and the caller's objects are not inserted.
                        var newCompItem = compItem.DeepCloneByEmit();
                        newCompItem.Id = GetSnowFlakeId();
                        childOrder.AddOrderItemCookingOrFeedingBasic(item.Id, newCompItem, mustRequestExtraVm);
                    }
                }
            }
            // Recalculates even when no dish line matched the group flag.
            CalcConsumptionAmount(false, false, false, false);
            return GetOrderItemByUniFlag(groupUniFlag);
        }

        #endregion
    }
}
