/*
 * Applies a cashier-entered whole-order amount reduction. It gathers eligible dishes, their
 * cooking, feeding and packing-box sub-items, and service fees, caps the reduction at their
 * still-undiscounted total, and spreads it across them in proportion. It reads the order from
 * PromoContext and writes into the shared PromoState, whose ItemAppliedAmount holds what earlier
 * promotions already took off each item or fee. Results go to PromoItemMaps under this promotion
 * and to ProductPromoMaps under each item id, which later promotions read for their mutex and
 * sharing checks. CanApply decides per item or fee whether it qualifies, and ForceUse bypasses
 * those eligibility rules.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos
{
    public class PromoManualOrderReduceVModel : PromoBaseSystemVModel
    {
        public const string Def_UniqueId = "MANUAL_FREE_REDUCE";
        public override long Id => FixedActivityData.POS_WHOLE_REDUCE.Id;
        public override PromotionCode PromoCode => PromotionCode.POS_WHOLE_MANUAL_REDUCE;
        public override int ActivityType => FixedActivityData.POS_WHOLE_REDUCE.ActivityType;
        public override string ActivityTypeName => FixedActivityData.POS_WHOLE_REDUCE.ActivityTypeName;
        public override string Name => FixedActivityData.POS_WHOLE_REDUCE.Name;
        /// <summary>
        /// The setter discards its value, so every instance reports the same fixed id.
        /// </summary>
        public override string UniqueId { get => Def_UniqueId; set { } }

        public override int DefaultPriority { get => 5; }

        internal override void Apply(PromoContext context, PromoState state)
        {
            // Running base for the reduction: the amount still left to discount on every selected
            // item and fee.
            decimal canUsedAmount = 0;
            List<OrderItemData> usedItems = new List<OrderItemData>();
            List<OrderFeeData> usedFees = new List<OrderFeeData>();

            var itemList = context.OrderItems;
            var fees = context.FeeItems;
            var order = context.Order;

            var productPromoMaps = state.ProductPromoMaps;
            var promoItemMaps = state.PromoItemMaps;
            var promoItems = state.ItemAppliedAmount;

            foreach (var it in itemList)
            {
                // Returned lines, package child rows and non-dish rows are skipped at the top
                // level; children are reached later through their parent via GetItemAllSubItems.
                if (it.IsReturn == 1) continue;
                if (it.PackageFlag == OrderDishPackageFlag.Child) continue;
                if (it.ItemType != OrderDishItemType.Dish) continue;

                if (!CanApply(order, it)) continue;

                // Only items already touched by earlier promotions are checked. A mutex or
                // non-shareable hit excludes just this dish and leaves NotUseReason holding the
                // last rejection, even if other dishes still qualify.
                if (productPromoMaps.TryGetValue(it.Id, out var promos))
                {
                    if (ExistMutexRule(promos, out var mutexPromo))
                    {
                        NotUseReason = $"与[{mutexPromo.Name}]不能同享";
                        continue;
                    }

                    if (!CanApplyRule(promos, out var nonSharedPromo))
                    {
                        NotUseReason = $"适用菜品已命中与当前优惠互斥的优惠:[{nonSharedPromo.Name}]";
                        continue;
                    }
                }

                List<OrderItemData> items = new List<OrderItemData>();

                // Collects the dish's sub-item rows into items. The filters below pick from that
                // list, and rows flagged as package Main are left out in both branches.
                OrderModel.GetItemAllSubItems(items, it, false, false);

                // With ForceUse every non-Main row is taken, regardless of its type or
                // IsManualDiscount.
                if (ForceUse)
                {
                    //直接用于用于计算金额
                    usedItems.AddRange(items.Where(g => g.PackageFlag != OrderDishPackageFlag.Main));
                    continue;
                }
                //订单级折扣, 只能选择跟在可以使用整单优惠菜品下面的菜品
                foreach (var g in items.Where(g => g.ItemType == OrderDishItemType.Dish && g.PackageFlag != OrderDishPackageFlag.Main))
                {
                    // Cooking rows come along only with a dish that allows manual discount,
                    // matched by ParentItemId, while feeding and box rows qualify on their own
                    // flag.
                    if (g.DishConfig.IsManualDiscount)
                    {
                        usedItems.Add(g);
                        usedItems.AddRange(items.Where(it => it.ItemType == OrderDishItemType.Cooking && it.ParentItemId == g.Id));
                    }
                }
                usedItems.AddRange(items.Where(it => it.ItemType == OrderDishItemType.Feeding && it.DishConfig.IsManualDiscount));
                usedItems.AddRange(items.Where(it => it.ItemType == OrderDishItemType.PackingBox && it.DishConfig.IsManualDiscount));
            }

            // Each row contributes its origin amount minus what earlier promotions already
            // applied; for example, a 50.00 dish with 10.00 already off adds 40.00.
            canUsedAmount += usedItems.Sum(g => g.ItemOriginAmount - promoItems.GetValueOrDefault(g.Id));

            foreach (var fee in fees)
            {
                // A fee that already carries a non-shareable promotion is skipped, like dishes.
                if (productPromoMaps.TryGetValue(fee.Id, out var promos) && !CanApplyRule(promos, out var nonSharedPromo))
                {
                    NotUseReason = $"适用菜品已命中与当前优惠互斥的优惠:[{nonSharedPromo.Name}]";
                    continue;
                }

                // Unless ForceUse is on, only service fees whose plan allows order discount pass.
                if (CanApply(order, fee))
                {
                    usedFees.Add(fee);
                    canUsedAmount += fee.OriginAmount - promoItems.GetValueOrDefault(fee.Id);
                }
            }
            // The reduction never exceeds what is left to discount: PromoValue 30 against
            // canUsedAmount 200 gives 30, and against 20 gives 20.
            var promoAmount = Math.Min(canUsedAmount, PromoValue);

            // A positive promoAmount means canUsedAmount is positive too, because of the Math.Min
            // above, so the proportion below never divides by zero.
            if (promoAmount > 0)
            {
                if (!promoItemMaps.ContainsKey(this))
                {
                    promoItemMaps[this] = new List<ItemPromoVModel>();
                }

                var remain = promoAmount;
                //手动分摊
                List<ItemPromoVModel> items = new List<ItemPromoVModel>();

                // Share of the remaining amount to take off, for example 30 / 200 = 0.15.
                var proportion = promoAmount / canUsedAmount;

                foreach (var fee in usedFees)
                {
                    // Each fee gets one allocation rounded to cents: a 20.00 fee with nothing
                    // applied yet gets 20.00 × 0.15 = 3.00.
                    var itemPromo = new ItemPromoVModel
                    {
                        Id = fee.Id,
                        ItemId = 0,
                        ItemType = OrderDishItemType.None,
                        Num = 1,
                        Name = fee.FeeTypeName,
                        PromoAmount = Math.Round((fee.OriginAmount - promoItems.GetValueOrDefault(fee.Id)) * proportion, 2),
                        ItemProperty = OrderDishProperty.None,
                    };

                    remain -= itemPromo.PromoAmount;

                    items.Add(itemPromo);
                }

                foreach (var item in usedItems)
                {
                    // Items go through ItemCalcPromoValue with the rate 10 − proportion × 10, so a
                    // proportion of 0.15 becomes 8.5.
                    items.AddRange(PromoBaseVModel.ItemCalcPromoValue(item, promoItems, 10m - proportion * 10));
                    // Remain drops by what this promotion recorded for the item.
                    remain -= items.Where(g => g.Id == item.Id).Sum(g => g.PromoAmount);
                }

                //分摊误差
                if (remain != 0)
                {
                    // Rounding can leave remain slightly off zero. The difference goes onto items
                    // first, with the last flag true only when no fees were collected; otherwise
                    // fees get their own pass below.
                    ShareItemsLeftAmount(usedItems, promoItems, ref remain, items, usedFees?.Count == 0);
                }

                //分摊误差
                if (remain != 0 && usedFees?.Count > 0)
                {
                    ShareItemsLeftAmount(usedFees, promoItems, ref remain, items, true);
                }

                //分摊订单级优惠
                NotShareDirectlyToItem(itemList, promoAmount, items, promoItems);


                // Appends to the list that was either already present or created above for this
                // promotion.
                promoItemMaps[this].AddRange(items);

                //额外将优惠和项目的关系存储一份.
                foreach (var item in items)
                {
                    // Indexing by item id lets promotions applied afterwards find this one in
                    // their ExistMutexRule and CanApplyRule checks.
                    if (!productPromoMaps.TryGetValue(item.Id, out var promos))
                    {
                        promos = new List<PromoBaseVModel>();
                        productPromoMaps[item.Id] = promos;
                    }

                    promos.Add(this);
                }
            }
        }

        /// <summary>
        /// 订单级整单优惠，找到合法的菜品或者费用
        /// </summary>
        /// <param name="order"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public override bool CanApply(OrderData order, IOrderItem item)
        {
            // ForceUse makes every dish and fee eligible. Otherwise a dish qualifies if it or any
            // of its feeding or box items allows manual discount, and a fee qualifies only as an
            // order-discountable service fee.
            if (ForceUse) return true;
            if (item is OrderItemData itemData)
            {
                //菜品本身允许参与折扣,找到下面非会员活动的菜品, 当前菜品改手输整单优惠规则一致
                return itemData.DishConfig.IsManualDiscount ||
                    itemData.FeedItems.Any(g => g.DishConfig.IsManualDiscount) ||
                    itemData.BoxItems.Any(g => g.DishConfig.IsManualDiscount);
            }
            else if (item is OrderFeeData fee)
            {
                //服务费
                if (fee.FeeType != OrderFeeType.ServiceFee) return false;

                return fee.FeeRuleVm.ServiceFeePlan.AllowOrderDiscount == 1;
            }

            return false;
        }

        /// <summary>
        /// Scope and context checks always pass; eligibility is decided per item by CanApply and
        /// inside Apply.
        /// </summary>
        public override bool CanApplyByScope(OrderData order, MemberPayStatus memberPayStatus, CardVModel cardInfo, List<DateTime> holidays)
        {
            return true;
        }

        public override bool CanApply(PromoContext context, PromoState state)
        {
            return true;
        }

    }
}
