/*
 * Applies a fixed-value third-party takeout discount, PromoValue, across an order. Eligible dish
 * rows and non-delivery fees are summed, net of amounts earlier promos already put in
 * state.ItemAppliedAmount, and the discount is capped at that sum. Delivery fees carrying their
 * own PromoAmount are passed through as they are. The capped discount is split in proportion over
 * fees first and then over dishes, using the PromoBaseVModel helpers, with rounding leftovers
 * pushed back onto dishes. Results are stored in state.PromoItemMaps under this promo, and each
 * touched id is added to state.ProductPromoMaps so that later promos can run their mutex checks
 * against it.
 */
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
    public abstract class BaseThirdTakeoutPromoVModel : PromoBaseSystemVModel
    {
        internal override void Apply(PromoContext ctx, PromoState state)
        {
            var promoItems = state.ItemAppliedAmount;
            // 收集全部可用的菜品
            var disbleItems = new List<OrderItemData>();
            var items = ctx.OrderItems;
            var fees = ctx.FeeItems;
            var order = ctx.Order;
            var must = state.ProductPromoMaps;

            var productPromoMaps = state.PromoItemMaps;
            var promoResult = new List<ItemPromoVModel>();
            foreach (var child in items)
            {
                // Only top-level dish rows start a scan. The rows gathered for each are the ones
                // OrderModel.GetItemAllSubItems returns, minus package main rows.
                if (child.PackageFlag != OrderDishPackageFlag.Child && child.ItemType == OrderDishItemType.Dish)
                {
                    if (CanApply(order, child))
                    {
                        var allChild = new List<OrderItemData>();
                        OrderModel.GetItemAllSubItems(allChild, child, false, false);
                        disbleItems.AddRange(allChild.Where(m => m.PackageFlag != OrderDishPackageFlag.Main));
                    }
                }
            }

            // The base is what each row still has left after earlier promos. For example, dishes
            // of 30 and 20, with 5 already taken off the first, give 45.
            var applyAmount = disbleItems.Sum(g => g.ItemOriginAmount - promoItems.GetValueOrDefault(g.Id));
            var allPromoFeeItems = new List<OrderFeeData>();
            foreach (var fee in fees)
            {
                // The platform's own delivery discount is reported as a separate entry and never
                // joins the shared base, so it is not scaled by shareRate.
                if (fee.FeeType == OrderFeeType.DeliveryFee)
                {
                    var deliveryPromo = new ItemPromoVModel
                    {
                        Id = fee.Id,
                        ItemId = 0L,
                        ItemType = OrderDishItemType.None,
                        Num = decimal.One,
                        Name = fee.FeeTypeName,
                        PromoAmount = fee.PromoAmount,
                        ItemProperty = OrderDishProperty.None
                    };
                    if (deliveryPromo.PromoAmount > decimal.Zero)
                    {
                        promoResult.Add(deliveryPromo);
                    }
                    continue;
                }
                // must maps an id to the promos already applied to it. If one of them conflicts,
                // NotUseReason records its name and this fee is skipped.
                if (must.TryGetValue(fee.Id, out var mustPromos))
                {
                    if (!CanApplyRule(mustPromos, out var mutexPromo))
                    {
                        NotUseReason = $"适用菜品已命中与当前优惠互斥的优惠:[{mutexPromo.Name}]";
                        continue;
                    }
                }
                if (CanApply(order, fee))
                {
                    allPromoFeeItems.Add(fee);
                    applyAmount += fee.OriginAmount - promoItems.GetValueOrDefault(fee.Id);
                }
            }
            // The discount is capped at the eligible base. With PromoValue 10 and a base of 45,
            // promoAmount is 10 and shareRate is 10/45, about 0.222.
            var promoAmount = Math.Min(applyAmount, PromoValue);
            if (promoAmount > decimal.Zero)
            {
                var shareAmount = promoAmount;
                // This cannot divide by zero, because promoAmount is at most applyAmount and is
                // positive here.
                var shareRate = promoAmount / applyAmount;
                foreach (var key in allPromoFeeItems)
                {

                    if (key.FeeType != OrderFeeType.DeliveryFee)
                    {
                        // Each fee's share is its remaining amount times shareRate, rounded to two
                        // decimals. A fee of 9 at rate 0.222 gives 2.00.
                        var itemPromo = new ItemPromoVModel
                        {
                            Id = key.Id,
                            ItemId = 0L,
                            ItemType = OrderDishItemType.None,
                            Num = decimal.One,
                            Name = key.FeeTypeName,
                            PromoAmount = ((key.OriginAmount - promoItems.GetValueOrDefault(key.Id)) * shareRate).ToFixed(2),

                            ItemProperty = OrderDishProperty.None
                        };
                        if (itemPromo.PromoAmount > decimal.Zero)
                        {
                            // shareAmount tracks how much of promoAmount is still unassigned after
                            // rounding.
                            shareAmount -= itemPromo.PromoAmount;

                            promoResult.Add(itemPromo);
                        }
                    }
                }
                // 处理 菜品 相关的
                foreach (var key in disbleItems)
                {
                    // The share ratio is converted to a ten-point scale, so shareRate 0.2 becomes
                    // 10 − 2 = 8.
                    var createItemPromo = PromoBaseVModel.ItemCalcPromoValue(key, promoItems,
                            (new decimal(10) - (shareRate * new decimal(10))), decimal.Zero, false);

                    promoResult.AddRange(createItemPromo);
                    // Everything now recorded under this id is deducted, leaving in shareAmount
                    // only the rounding remainder.
                    shareAmount -= promoResult.Where(m => m.Id == key.Id).Sum(m => m.PromoAmount);
                }
                // A non-zero remainder, which can be positive or negative, is spread back over the
                // dish rows.
                if (shareAmount != decimal.Zero)
                {
                    PromoBaseVModel.ShareItemsLeftAmount(disbleItems, promoItems, ref shareAmount, promoResult, true);
                }
                PromoBaseVModel.NotShareDirectlyToItem(items, promoAmount, promoResult, promoItems, decimal.Zero);
            }
            // Creates this promo's result list the first time it is used.
            if (!productPromoMaps.ContainsKey(this))
                productPromoMaps[this] = [];
            productPromoMaps[this].AddRange(promoResult);
            // Builds the reverse index from id to promos that the mutex check near the top reads
            // for later promos.
            foreach (var prult in promoResult)
            {
                if (!must.TryGetValue(prult.Id, out var list))
                {
                    list = [];
                    must[prult.Id] = list;
                }
                list.Add(this);
            }
        }

        /// <summary>
        /// Returns true for ForceUse, for any OrderItemData and for any OrderFeeData. It returns
        /// false only for other IOrderItem types, so row filtering in Apply depends on its own
        /// PackageFlag and ItemType checks.
        /// </summary>
        public override bool CanApply(OrderData order, IOrderItem item)
        {
            if (ForceUse) return true;
            if (item is OrderItemData orderItem)
            {
                return true;
            }
            if (item is OrderFeeData feeItem)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Scope and context checks always pass, so eligibility is decided row by row inside Apply.
        /// </summary>
        public override bool CanApplyByScope(OrderData order, MemberPayStatus memberPayStatus, CardVModel cardInfo, System.Collections.Generic.List<DateTime> holidays)
        {
            return true;
        }
        public override bool CanApply(PromoContext context, PromoState state)
        {
            return true;
        }
    }
}
