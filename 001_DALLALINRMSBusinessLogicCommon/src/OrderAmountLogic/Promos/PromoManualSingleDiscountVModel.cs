/*
 * Applies a manual discount only to the order lines whose UId the cashier placed in OrderItemIds,
 * not to the whole order. For each chosen dish, Apply runs returned, package, mutex and sharing
 * checks similar to the whole-order reduction, gathers the eligible sub-items, and passes them
 * with PromoValue to ItemCalcPromoValue. The resulting allocations are stored in the shared
 * PromoState, both under this promotion and under each item id. Every relation type is Shared, so
 * the discount can stack with member, system, activity, coupon and pay-coupon promotions.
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
    public class PromoManualSingleDiscountVModel : PromoBaseSystemVModel
    {
        public override long Id => FixedActivityData.POS_SINGLE_DISCOUNT.Id;
        public override int ActivityType => FixedActivityData.POS_SINGLE_DISCOUNT.ActivityType;
        public override string ActivityTypeName => FixedActivityData.POS_SINGLE_DISCOUNT.ActivityTypeName;
        public override string Name => FixedActivityData.POS_SINGLE_DISCOUNT.Name;
        public override PromotionCode PromoCode => PromotionCode.POS_SINGLE_MANUAL_DISCOUNT;
        /// <summary>
        /// UIds of the lines this discount targets; with an empty list Apply records nothing.
        /// </summary>
        public List<string> OrderItemIds { get; set; } = new List<string>();
        /// <summary>
        /// Unlike the whole-order reduction, UniqueId is settable, so separate instances can carry
        /// distinct ids.
        /// </summary>
        public override string UniqueId { get; set; }
        public override PromoRelationType MemberPromoRelationType => PromoRelationType.Shared;
        public override PromoRelationType SystemPromoRelationType => PromoRelationType.Shared;
        public override PromoRelationType ActivityPromoRelationType => PromoRelationType.Shared;
        public override PromoRelationType CouponPromoRelationType => PromoRelationType.Shared;

        public override PromoRelationType PayCouponPromoRelationType => PromoRelationType.Shared;

        public override int DefaultPriority { get => 4; }

        internal override void Apply(PromoContext context, PromoState state)
        {
            var itemList = context.OrderItems;

            var productPromoMaps = state.ProductPromoMaps;
            var promoItemMaps = state.PromoItemMaps;
            var promoItems = state.ItemAppliedAmount;

            List<ItemPromoVModel> allItems = new List<ItemPromoVModel>();
            foreach (var it in itemList)
            {
                if (it.IsReturn == 1) continue;

                //判断当前是否已使用该优惠
                if (OrderItemIds.Contains(it.UId) == false) continue;

                if (it.ItemType != OrderDishItemType.Dish) continue;
                if (it.PackageFlag == OrderDishPackageFlag.Child) continue;
                // The top-level dish must itself allow manual discount. Unlike the whole-order
                // reduction, a dish whose only eligible parts are feeding or box items is skipped.
                if (it.DishConfig.IsManualDiscount == false) continue;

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

                List<OrderItemData> itms = new List<OrderItemData>();

                OrderModel.GetItemAllSubItems(itms, it, false, false);

                // Package Main rows are left out. items is a deferred query over itms, so it is
                // re-evaluated by each Where below.
                var items = itms.Where(g => g.PackageFlag != OrderDishPackageFlag.Main);

                // Rebuilt for each dish, so each ItemCalcPromoValue call sees only that dish's
                // rows.
                List<OrderItemData> usedItems = new List<OrderItemData>();

                //订单级折扣, 只能选择跟在可以使用整单优惠菜品下面的菜品
                foreach (var g in items.Where(g => g.ItemType == OrderDishItemType.Dish))
                {
                    if (g.DishConfig.IsManualDiscount)
                    {
                        usedItems.Add(g);
                        usedItems.AddRange(items.Where(it => it.ItemType == OrderDishItemType.Cooking && it.ParentItemId == g.Id));
                    }
                }
                usedItems.AddRange(items.Where(it => it.ItemType == OrderDishItemType.Feeding && it.DishConfig.IsManualDiscount));
                usedItems.AddRange(items.Where(it => it.ItemType == OrderDishItemType.PackingBox && it.DishConfig.IsManualDiscount));

                //将该项总额进行均摊
                var promo_items = PromoBaseVModel.ItemCalcPromoValue(it, promoItems, usedItems, PromoValue);
                // Each allocation returned by ItemCalcPromoValue, which received the dish, its
                // selected rows and PromoValue, is stamped with PromoValue.
                if (promo_items != null)
                {
                    foreach (var pro_it in promo_items)
                    {
                        pro_it.PromoValue = PromoValue;
                    }
                }
                allItems.AddRange(promo_items);
            }

            // With no allocations nothing is written, so PromoItemMaps gets no entry for this
            // promotion.
            if (allItems.Count == 0) return;

            if (!promoItemMaps.ContainsKey(this))
            {
                promoItemMaps[this] = new List<ItemPromoVModel>();
            }

            promoItemMaps[this].AddRange(allItems);

            //额外将优惠和项目的关系存储一份.
            foreach (var item in allItems)
            {
                // Indexing by item id lets later promotions see this discount in their mutex and
                // sharing checks.
                if (!productPromoMaps.TryGetValue(item.Id, out var promos))
                {
                    promos = new List<PromoBaseVModel>();
                    productPromoMaps[item.Id] = promos;
                }

                promos.Add(this);
            }
        }

        /// <summary>
        /// A line qualifies only if it allows manual discount and its UId is listed. Fees and any
        /// other IOrderItem always get false.
        /// </summary>
        public override bool CanApply(OrderData order, IOrderItem item)
        {
            if (item is OrderItemData itemData)
            {
                //菜品本身允许参与折扣
                if (!itemData.DishConfig.IsManualDiscount) return false;

                if (OrderItemIds.Contains(itemData.UId)) return true;
            }

            return false;
        }

        /// <summary>
        /// Scope and context checks always pass; selection happens through OrderItemIds in Apply.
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
