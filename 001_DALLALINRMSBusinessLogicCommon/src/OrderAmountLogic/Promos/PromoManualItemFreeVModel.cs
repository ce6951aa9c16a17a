/*
 * Waives dishes picked by their UId in OrderItemIds, as the point-of-sale manual item-free
 * promotion. Apply skips returned, unlisted and package-child lines, then checks the promotions
 * already recorded on the dish in state.ProductPromoMaps, and a conflict skips the dish and sets
 * NotUseReason. For each remaining dish it builds full-amount entries from the non-main sub-lines,
 * appends them to state.PromoItemMaps under this instance and registers the instance in
 * ProductPromoMaps for each entry id. It is shared with all five relation categories.
 */
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;

public class PromoManualItemFreeVModel : PromoBaseSystemVModel
{
    public override long Id => FixedActivityData.POS_FREE.Id;

    public override PromotionCode PromoCode => PromotionCode.POS_MANUAL_FREE;

    public override int ActivityType => FixedActivityData.POS_FREE.ActivityType;

    public override string ActivityTypeName => FixedActivityData.POS_FREE.ActivityTypeName;

    public override string Name => FixedActivityData.POS_FREE.Name;

    /// <summary>
    /// Unlike the fixed-id manual promotions, UniqueId here is stored, so each instance can carry
    /// its own value.
    /// </summary>
    public override string UniqueId { get; set; }

    public override PromoRelationType MemberPromoRelationType => PromoRelationType.Shared;

    public override PromoRelationType SystemPromoRelationType => PromoRelationType.Shared;

    public override PromoRelationType ActivityPromoRelationType => PromoRelationType.Shared;

    public override PromoRelationType CouponPromoRelationType => PromoRelationType.Shared;

    public override PromoRelationType PayCouponPromoRelationType => PromoRelationType.Shared;

    public override int DefaultPriority => 4;

    /// <summary>
    /// Holds order item UIds; only dishes whose UId is in this list are waived, so an empty list
    /// waives nothing.
    /// </summary>
    public List<string> OrderItemIds { get; set; } = new List<string>();


    internal override void Apply(PromoContext context, PromoState state)
    {
        var items = context.OrderItems;
        var ProductPromoMaps = state.ProductPromoMaps;
        var PromoItems_dict = state.PromoItemMaps;
        foreach (var item in items)
        {
            if (item.IsReturn == 1)
                continue;
            // List.Contains uses ordinary string equality, so the UId must match exactly as stored
            // on the item.
            if (!OrderItemIds.Contains(item.UId))
                continue;
            if (item.ItemType == OrderDishItemType.Dish)
            {
                if (item.PackageFlag == OrderDishPackageFlag.Child)
                    continue;
                // The conflict checks run only when some promotion is already mapped to this dish
                // id; a dish with no earlier promotions goes straight to pricing.
                if (ProductPromoMaps.TryGetValue(item.Id, out var promotion_list))
                {
                    if (ExistMutexRule(promotion_list, out var _promo))
                    {
                        // Each skipped dish overwrites NotUseReason, so after the loop it holds
                        // only the last conflict; the text names the conflicting promotion.
                        NotUseReason = $"与[{_promo.Name}]不能同享";
                        continue;
                    }
                    // A dish that passes ExistMutexRule is then checked by CanApplyRule against
                    // the same list, and a false result skips it with its own reason naming the
                    // blocking promotion.
                    if (!CanApplyRule(promotion_list, out var x_promo))
                    {
                        NotUseReason = $"适用菜品已命中与当前优惠互斥的优惠:[{x_promo.Name}]";
                        continue;
                    }
                }
                List<OrderItemData> sub_items = new List<OrderItemData>();
                OrderModel.GetItemAllSubItems(sub_items, item, false, false);
                var dishItems = sub_items.Where(x => x.PackageFlag != OrderDishPackageFlag.Main);
                decimal val = dishItems.Sum(g => g.ItemOriginAmount);
                if (val <= 0)
                    continue;
                if (!dishItems.Any())
                {
                    //没可用子项
                    continue;
                }
                // The key is created only after a dish passes every check and has a positive
                // amount.
                if (!PromoItems_dict.ContainsKey(this))
                {
                    PromoItems_dict[this] = new List<ItemPromoVModel>();
                }
                List<ItemPromoVModel> all_promo_item = new List<ItemPromoVModel>();
                // val is positive here, so discount is always 1, giving a full waiver of val.
                decimal discount = (val) / (val);
                all_promo_item.AddRange(PromoBaseVModel.ItemCalcPromoAmount(discount, new Dictionary<long, decimal>(), val, -99m, dishItems));
                if (item.PackageFlag == OrderDishPackageFlag.Main)
                {
                    PromoBaseVModel.NotShareDirectlyToItem(new List<OrderItemData>() { item }, val, all_promo_item, new Dictionary<long, decimal>(), 0);
                }

                PromoItems_dict[this].AddRange(all_promo_item);

                // Registering this instance on each entry id lets the conflict checks of later
                // promotions see it on those lines.
                foreach (var promoItem in all_promo_item)
                {
                    if (!ProductPromoMaps.TryGetValue(promoItem.Id, out var itemPromos))
                    {
                        itemPromos = new List<PromoBaseVModel>();
                        ProductPromoMaps[promoItem.Id] = itemPromos;
                    }
                    itemPromos.Add(this);
                }

            }
        }
    }

    /// <summary>
    /// Accepts only unreturned dishes whose UId is listed; fees and other item kinds are rejected.
    /// </summary>
    public override bool CanApply(OrderData order, IOrderItem item)
    {
        if (item is OrderItemData dish)
        {
            if (dish.IsReturn == 1)
                return false;
            var orderItemIds = OrderItemIds;
            if (orderItemIds.Contains(dish.UId))
            {
                return true;
            }
            return false;
        }
        return false;
    }

    public override bool CanApplyByScope(OrderData order, MemberPayStatus memberPayStatus, CardVModel cardInfo, List<DateTime> holidays)
    {
        return true;
    }

    public override bool CanApply(PromoContext context, PromoState state)
    {
        return true;
    }

}
