/*
 * Applies the point-of-sale whole-order manual discount, with PromoValue used as a rate scaled by
 * 0.1. Without ForceUse it reaches only dishes flagged IsManualDiscount on their config, or having
 * such box or feed items, plus service fees whose plan has AllowOrderDiscount 1; with ForceUse
 * every unreturned dish and every service fee qualifies. Dishes already holding a mutex or
 * blocking promotion in state.ProductPromoMaps are skipped with NotUseReason set. Entries from
 * ItemCalcPromoValue and the fee calculation go into state.PromoItemMaps under this instance, and
 * the instance is registered in ProductPromoMaps for each entry id.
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

public class PromoManualOrderDiscountVModel : PromoBaseSystemVModel
{
    /// <summary>
    /// Used by the UniqueId getter below, whose setter ignores writes, so every instance reports
    /// this id.
    /// </summary>
    public const String Def_UniqueId = "MANUAL_ORDER_DISCOUNT";

    public override long Id => FixedActivityData.POS_WHOLE_DISCOUNT.Id;

    public override PromotionCode PromoCode => PromotionCode.POS_WHOLE_MANUAL_DISCOUNT;

    public override int ActivityType => FixedActivityData.POS_WHOLE_DISCOUNT.ActivityType;

    public override string ActivityTypeName => FixedActivityData.POS_WHOLE_DISCOUNT.ActivityTypeName;

    public override string Name => FixedActivityData.POS_WHOLE_DISCOUNT.Name;

    /// <summary>
    /// Numerically one above the manual item-free promotion's default priority of 4.
    /// </summary>
    public override int DefaultPriority => 5;

    public override string UniqueId { get => Def_UniqueId; set { } }

    internal override void Apply(PromoContext context, PromoState state)
    {
        var items = context.OrderItems;
        var Fees = context.FeeItems;
        var ProductPromoMaps = state.ProductPromoMaps;
        var PromoItems_dict = state.PromoItemMaps;

        var all_promo_item = new List<ItemPromoVModel>();
        foreach (var item in items)
        {
            if (item.IsReturn == 1)
                continue;

            if (item.ItemType == OrderDishItemType.Dish)
            {
                if (item.PackageFlag == OrderDishPackageFlag.Child)
                    continue;

                // A dish counts when its own config or any box or feed item has IsManualDiscount;
                // otherwise it is taken only when ForceUse is set.
                if (item.DishConfig.IsManualDiscount || item.BoxItems.Any(x => x.DishConfig.IsManualDiscount) || item.FeedItems.Any(x => x.DishConfig.IsManualDiscount))
                {
                    //菜品自动命中整单优惠
                }
                else
                {
                    if (!ForceUse)
                        continue;
                }

                // Only dishes that already carry promotions go through the conflict checks;
                // NotUseReason is overwritten for each skipped dish, so it keeps the last
                // conflict.
                if (ProductPromoMaps.TryGetValue(item.Id, out var promotion_list))
                {
                    if (ExistMutexRule(promotion_list, out var _promo))
                    {
                        NotUseReason = $"与[{_promo.Name}]不能同享";
                        continue;
                    }
                    if (!CanApplyRule(promotion_list, out var x_promo))
                    {
                        NotUseReason = $"适用菜品已命中与当前优惠互斥的优惠:[{x_promo.Name}]";
                        continue;
                    }
                }
                List<OrderItemData> sub_items = new List<OrderItemData>();
                OrderModel.GetItemAllSubItems(sub_items, item, false, false);
                // sel_items is a deferred query over sub_items and is enumerated again by each
                // Where below.
                var sel_items = sub_items.Where(x => x.PackageFlag != OrderDishPackageFlag.Main);

                List<OrderItemData> list = new List<OrderItemData>();
                //自动优惠
                if (!ForceUse)
                {
                    // Without ForceUse, only flagged dish lines are kept, each followed by the
                    // Cooking lines whose ParentItemId is that dish's Id; flagged Feeding and
                    // PackingBox lines come after, so an unflagged dish's cooking lines are left
                    // out.
                    foreach (var it in sel_items.Where(x => x.ItemType == OrderDishItemType.Dish))
                    {
                        if (it.DishConfig.IsManualDiscount)
                        {
                            list.Add(it);
                            list.AddRange(sel_items.Where(x => x.ItemType == OrderDishItemType.Cooking && x.ParentItemId == it.Id));
                        }
                    }
                    list.AddRange(sel_items.Where(x => x.ItemType == OrderDishItemType.Feeding && x.DishConfig.IsManualDiscount));
                    list.AddRange(sel_items.Where(x => x.ItemType == OrderDishItemType.PackingBox && x.DishConfig.IsManualDiscount));
                }
                else
                {
                    //强制手工优惠
                    list.AddRange(sel_items);
                }

                // A dish whose sub-lines yield nothing selectable contributes no entries.
                if (list.Count > 0)
                {
                    // ItemCalcPromoValue receives the top-level dish, state.ItemAppliedAmount, the
                    // chosen lines, the rate PromoValue and 0.
                    all_promo_item.AddRange(PromoBaseVModel.ItemCalcPromoValue(item, state.ItemAppliedAmount, list, PromoValue, 0));
                }
            }
        }
        foreach (var item in Fees)
        {
            // Only service fees are discounted; other fee types never get an entry, even with
            // ForceUse.
            if (item.FeeType == OrderFeeType.ServiceFee)
            {
                if (item.FeeRuleVm.ServiceFeePlan.AllowOrderDiscount == 1 ||ForceUse)
                {
                    // The discount works on what remains of the fee after the amount state reports
                    // as already applied to it.
                    decimal val = item.OriginAmount - state.GetAppliedAmount(item.Id);
                    // amt is the part taken off: val 50 with PromoValue 8 gives 50 - 50 × 8 × 0.1
                    // = 50 - 40 = 10 before ToFixed(2); a PromoValue above 10 makes amt negative
                    // for a positive val, and the fee is skipped.
                    decimal amt = (val - (val * PromoValue * 0.1m)).ToFixed(2);
                    if (amt < 0)
                        continue;
                    all_promo_item.Add(new ItemPromoVModel()
                    {
                        Id = item.Id,
                        ItemId = 0,
                        ItemType = OrderDishItemType.None,
                        Num = 1,
                        PromoAmount = amt,
                        PromoValue = PromoValue,
                        ItemProperty = OrderDishProperty.None,
                        Name = item.FeeTypeName
                    });
                }
            }
        }
        // Without entries, neither state map is touched and no key is added for this promotion.
        if (all_promo_item.Count == 0)
            return;
        if (!PromoItems_dict.ContainsKey(this))
        {
            PromoItems_dict[this] = new List<ItemPromoVModel>();
        }
        PromoItems_dict[this].AddRange(all_promo_item);
        foreach (var item in all_promo_item)
        {
            if (!ProductPromoMaps.TryGetValue(item.Id, out var promotion_list))
            {
                promotion_list = new List<PromoBaseVModel>();
                ProductPromoMaps[item.Id] = promotion_list;
            }
            promotion_list.Add(this);
        }
    }

    /// <summary>
    /// With ForceUse any item passes. Otherwise a dish passes when it, a box item or a feed item is
    /// flagged IsManualDiscount, a fee passes only as a service fee whose plan has
    /// AllowOrderDiscount 1, and other item kinds fail.
    /// </summary>
    public override bool CanApply(OrderData order, IOrderItem item)
    {
        if (ForceUse)
            return true;
        if (item is OrderItemData dish)
        {
            if (!dish.DishConfig.IsManualDiscount)
            {
                if (!dish.BoxItems.Any(d => d.DishConfig.IsManualDiscount))
                {
                    if (!dish.FeedItems.Any(d => d.DishConfig.IsManualDiscount))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        else if (item is OrderFeeData fee)
        {
            if (fee.FeeType != OrderFeeType.ServiceFee)
                return false;
            return fee.FeeRuleVm.ServiceFeePlan.AllowOrderDiscount == 1;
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
