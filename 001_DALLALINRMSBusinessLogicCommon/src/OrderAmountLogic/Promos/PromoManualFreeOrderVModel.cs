/*
 * Waives the whole order for the point-of-sale free-order promotion. Apply walks each unreturned
 * top-level dish, gathers its non-main sub-lines and writes promo entries for their full original
 * amount, then adds an entry for every fee at its full original amount. The entries are appended
 * to state.PromoItemMaps under this instance, and the instance is added to state.ProductPromoMaps
 * for each entry id, which is the shared state later promotions consult for conflicts. It is mutex
 * with member, system, activity and coupon promotions, and its scope and context checks accept
 * everything.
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

public class PromoManualFreeOrderVModel : PromoBaseSystemVModel
{
    #region 互斥设置

    public override PromoRelationType MemberPromoRelationType => PromoRelationType.Mutex;
    public override PromoRelationType SystemPromoRelationType => PromoRelationType.Mutex;
    public override PromoRelationType ActivityPromoRelationType => PromoRelationType.Mutex;
    public override PromoRelationType CouponPromoRelationType => PromoRelationType.Mutex;

    #endregion

    public override long Id => FixedActivityData.POS_FREE_ORDER.Id;

    public override PromotionCode PromoCode => PromotionCode.POS_FREE_ORDER;

    public override int ActivityType => FixedActivityData.POS_FREE_ORDER.ActivityType;

    public override string ActivityTypeName => FixedActivityData.POS_FREE_ORDER.ActivityTypeName;

    public override string Name => FixedActivityData.POS_FREE_ORDER.Name;

    /// <summary>
    /// The getter returns a fixed text and the setter discards assigned values, so every instance
    /// reports the same id.
    /// </summary>
    public override string UniqueId { get => "MANUAL_FREE_ORDER"; set { } }

    public override int DefaultPriority => 0;


    internal override void Apply(PromoContext context, PromoState state)
    {
        var items = context.OrderItems;
        var Fees = context.FeeItems;
        var ProductPromoMaps = state.ProductPromoMaps;
        var PromoItems_dict = state.PromoItemMaps;
        //菜品
        List<ItemPromoVModel> all_promo_item = new List<ItemPromoVModel>();
        foreach (var item in items)
        {
            // Returned dishes (IsReturn 1) get no free amount.
            if (item.IsReturn == 1)
                continue;
            if (item.ItemType == OrderDishItemType.Dish)
            {
                // Package children are not started from here; only main or standalone dishes begin
                // a sub-item collection.
                if (item.PackageFlag == OrderDishPackageFlag.Child)
                    continue;

                List<OrderItemData> sub_items = new List<OrderItemData>();
                OrderModel.GetItemAllSubItems(sub_items, item, false, false);
                // Lines flagged Main are dropped, so a package's own line is not priced alongside
                // its children.
                var dishItems = sub_items.Where(x => x.PackageFlag != OrderDishPackageFlag.Main);
                decimal val = dishItems.Sum(g => g.ItemOriginAmount);
                // Zero or negative totals are skipped, which also keeps the division below from
                // dividing by zero.
                if (val <= 0)
                    continue;
                if (!dishItems.Any())
                {
                    //没可用子项
                    continue;
                }
                // Because val is positive here, val / val is always 1; for example val 36.50 gives
                // 1, passed to ItemCalcPromoAmount as a full discount of val.
                decimal discount = (val) / (val);
                all_promo_item.AddRange(PromoBaseVModel.ItemCalcPromoAmount(discount, new Dictionary<long, decimal>(), val, -99m, dishItems));
                // For a package main, NotShareDirectlyToItem also records the summed val against
                // the main line itself, appending to all_promo_item.
                if (item.PackageFlag == OrderDishPackageFlag.Main)
                {
                    PromoBaseVModel.NotShareDirectlyToItem(new List<OrderItemData>() { item }, val, all_promo_item, new Dictionary<long, decimal>(), 0);
                }
            }
        }
        //费用
        foreach (var item in Fees)
        {
            // Every fee is waived whatever its type: PromoAmount and PromoValue both equal its
            // OriginAmount.
            all_promo_item.Add(new ItemPromoVModel()
            {
                Id = item.Id,
                ItemId = 0,
                ItemType = OrderDishItemType.None,
                Num = 1,
                ParentId = 0,
                PromoAmount = item.OriginAmount,
                PromoValue = item.OriginAmount,
                ItemProperty = OrderDishProperty.None
            });
        }
        // With nothing waived, neither state map is touched and no key is added for this
        // promotion.
        if (all_promo_item.Count == 0)
            return;

        if (!PromoItems_dict.ContainsKey(this))
        {
            PromoItems_dict[this] = new List<ItemPromoVModel>();
        }

        PromoItems_dict[this].AddRange(all_promo_item);
        foreach (var item in all_promo_item)
        {
            // Each entry id gets its promotion list created on first use, so later promotions find
            // this one on the same line.
            if (!ProductPromoMaps.TryGetValue(item.Id, out var promotion_list))
            {
                promotion_list = new List<PromoBaseVModel>();
                ProductPromoMaps[item.Id] = promotion_list;
            }
            promotion_list.Add(this);
        }
    }

    /// <summary>
    /// Only returned dishes are rejected; fees and other item kinds are accepted.
    /// </summary>
    public override bool CanApply(OrderData order, IOrderItem item)
    {
        if (item is OrderItemData dish)
        {
            if (dish.IsReturn == 1)
                return false;
            return true;
        }
        return true;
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
