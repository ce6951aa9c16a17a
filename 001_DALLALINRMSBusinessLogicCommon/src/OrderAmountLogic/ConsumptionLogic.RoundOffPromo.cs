/*
 * Spreads a round-off promo amount over the discountable fees and dish items of the current order
 * and records each share on the fee or item it reduces. It also has a cached lookup for promo
 * configuration. Shares are computed from one common rate, and any leftover is pushed onto the
 * last sub item or the last fee. Parent items that have no share of their own then get a summed
 * entry, and the per-target entries are attached as promo extras. The method mutates the
 * PromoAmount and ItemPromoAmount values held in OrderFees and OrderItems, so their amounts change
 * in place.
 */
using MessagePack;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{
    public partial class ConsumptionLogic
    {
        /// <summary>
        /// Applies one round-off promo, whose TotalPromoAmount is the amount to spread. It reads
        /// OrderItems, OrderFees and _subItemCache, and adds shares onto the existing promo amounts
        /// of those objects.
        /// </summary>
        private void ApplyRoundOffPromo(ConsumptionPromoData roundOffPromo)
        {
            // A zero promo leaves every item and fee untouched and adds no promo extras.
            if (roundOffPromo.TotalPromoAmount == 0)
            {
                return;
            }
            var items = OrderItems;
            var fees = OrderFees;

            var promoInfo = CastToPromoVM(roundOffPromo);
            // Package main rows are left out of mainItems; only discountable dishes and
            // discountable fees define the range the promo can cover.
            var mainItems = items.Where(o => o.IsDiscountItem && o.ItemType == OrderDishItemType.Dish && o.PackageFlag != OrderDishPackageFlag.Main);
            var mainFees = fees.Where(o => o.IsDiscountFee);
            List<OrderItemData> subItems = new();
            foreach (var itm in mainItems)
            {
                List<OrderItemData> tmpItems = new();
                // Collects the sub items of each main item into a fresh list, and only the
                // discountable ones are kept as candidates for a share.
                OrderModel.GetItemAllSubItemsCached(_subItemCache, tmpItems, itm, false, false);
                subItems.AddRange(tmpItems.Where(s => s.IsDiscountItem));
            }

            // The range is what is still payable: origin minus promo already applied, summed over
            // main items and fees. The shares are later laid on subItems rather than on mainItems.
            var promoRange = mainItems.Sum(o => o.ItemOriginAmount - o.ItemPromoAmount)
                + mainFees.Sum(o => o.OriginAmount - o.PromoAmount);
            // The promo is capped at the payable range. With a range of 200 and a total of 0.5,
            // the shared amount is 0.5; with a range of 0.3 it would be 0.3.
            var sharedPromoAmount = Math.Min(promoRange, roundOffPromo.TotalPromoAmount);
            if (sharedPromoAmount != 0 && promoRange != 0)
            {
                decimal leftShareAmount = sharedPromoAmount;
                List<ItemPromoVModel> itemPromos = new();
                // Every target gets the same proportion. For example, 0.5 / 200 gives a rate of
                // 0.0025, so a fee with 20 still payable gets 0.05.
                decimal shareRate = sharedPromoAmount / promoRange;
                foreach (var f in mainFees)
                {
                    // Fees are handled before items. A fee whose share comes out as zero after
                    // ToFixed(2) gets no entry.
                    var price = ((f.OriginAmount - f.PromoAmount) * shareRate).ToFixed(2);
                    if (price == 0)
                    {
                        continue;
                    }
                    ItemPromoVModel addPromoItem = new ItemPromoVModel()
                    {
                        Id = f.Id,
                        ItemId = 0,
                        ItemType = OrderDishItemType.None,
                        Num = 1,
                        Name = f.FeeTypeName,
                        PromoAmount = price,
                        ItemProperty = OrderDishProperty.None,
                    };
                    // The share is added onto the fee at once, and leftShareAmount tracks what the
                    // fixed-point shares have not yet covered.
                    f.PromoAmount += addPromoItem.PromoAmount;
                    leftShareAmount -= addPromoItem.PromoAmount;
                    itemPromos.Add(addPromoItem);
                }
                foreach (var o in subItems)
                {
                    // Once the fees and earlier items have used up the whole amount, the remaining
                    // sub items get nothing.
                    if (leftShareAmount == 0)
                    {
                        break;
                    }
                    var moneyAmount = o.ItemOriginAmount - o.ItemPromoAmount;
                    if (moneyAmount == 0)
                    {
                        continue;
                    }
                    // Each share goes through ToFixed(2), so the sum of the shares can differ from
                    // sharedPromoAmount by a few cents. That difference is handled below.
                    var price = (moneyAmount * shareRate).ToFixed(2);
                    if (Math.Abs(price) < 0.0000001M)
                    {
                        continue;
                    }
                    itemPromos.Add(new ItemPromoVModel()
                    {
                        Id = o.Id,
                        ItemId = o.ItemId,
                        ItemType = o.ItemType,
                        Num = o.ItemNum,
                        ParentId = o.ParentItemId,
                        PromoAmount = price,
                        PromoValue = price,
                        Name = o.ItemName,
                        ItemProperty = o.DishProperty,
                    });
                    o.ItemPromoAmount += price;
                    leftShareAmount -= price;
                }

                // A leftover of either sign is added to the last sub item, but only if that item
                // already received an entry above; otherwise the fee fallback below is tried.
                if (leftShareAmount != 0)
                {
                    var lastItem = subItems.LastOrDefault(s => s.IsDiscountItem);
                    if (lastItem != null)
                    {
                        var oldPromoItem = itemPromos.FirstOrDefault(p => p.Id == lastItem.Id);
                        if (oldPromoItem != null)
                        {
                            oldPromoItem.PromoAmount += leftShareAmount;
                            lastItem.ItemPromoAmount += leftShareAmount;
                            leftShareAmount = 0;
                        }
                    }
                }
                // This block can only find a negative amount when the block above did not place
                // it, and it uses the same item and entry test.
                if (leftShareAmount < 0)
                {
                    var lastItem = subItems.LastOrDefault(s => s.IsDiscountItem);
                    if (lastItem != null)
                    {
                        var oldPromoItem = itemPromos.FirstOrDefault(p => p.Id == lastItem.Id);
                        if (oldPromoItem != null)
                        {
                            oldPromoItem.PromoAmount += leftShareAmount;
                            lastItem.ItemPromoAmount += leftShareAmount;
                            leftShareAmount = 0;
                        }
                    }
                }
                // Fee fallback: the leftover goes to the last discountable fee, again only if that
                // fee already has an entry.
                if (leftShareAmount != 0)
                {
                    var lastFee = mainFees.LastOrDefault(s => s.IsDiscountFee);
                    if (lastFee != null)
                    {
                        var oldPromoItem = itemPromos.FirstOrDefault(p => p.Id == lastFee.Id);
                        if (oldPromoItem != null)
                        {
                            oldPromoItem.PromoAmount += leftShareAmount;
                            lastFee.PromoAmount += leftShareAmount;
                            leftShareAmount = 0;
                        }
                    }
                }
                if (leftShareAmount < 0)
                {
                    var lastFee = mainFees.LastOrDefault(s => s.IsDiscountFee);
                    if (lastFee != null)
                    {
                        var oldPromoItem = itemPromos.FirstOrDefault(p => p.Id == lastFee.Id);
                        if (oldPromoItem != null)
                        {
                            oldPromoItem.PromoAmount += leftShareAmount;
                            lastFee.PromoAmount += leftShareAmount;
                            leftShareAmount = 0;
                        }
                    }
                }

                // Discountable items without an entry of their own, such as package main rows, get
                // one whose PromoAmount is the sum of the entries of their sub items. Their
                // PromoValue holds the whole shared amount. itemPromos grows inside this loop, so
                // an entry added here counts in a later item's sum when that later item's sub-item
                // list contains it.
                foreach (var mainItem in items.Where(o => o.IsDiscountItem))
                {
                    if (!itemPromos.Any(i => i.Id == mainItem.Id))
                    {
                        List<OrderItemData> totalItems = new();
                        OrderModel.GetItemAllSubItemsCached(_subItemCache, totalItems, mainItem, false, false);
                        var subPromos = itemPromos.Where(i => totalItems.Exists(it => it.Id == i.Id));
                        ItemPromoVModel item = new ItemPromoVModel()
                        {
                            Id = mainItem.Id,
                            ItemId = mainItem.ItemId,
                            ItemType = mainItem.ItemType,
                            Num = mainItem.ItemNum,
                            ParentId = mainItem.ParentItemId,
                            PromoAmount = subPromos.Sum(p => p.PromoAmount),
                            Name = mainItem.ItemName,
                            PromoValue = sharedPromoAmount,
                            ItemProperty = mainItem.DishProperty,
                        };
                        item.PromoValue = sharedPromoAmount;
                        // The summed amount is also added to the parent's own ItemPromoAmount, on
                        // top of what its sub items already received.
                        mainItem.ItemPromoAmount += item.PromoAmount;
                        itemPromos.Add(item);
                    }
                }

                // Fee entries were created with ItemType None, so ItemType is what separates the
                // item entries here from the fee entries mapped below.
                Dictionary<long, List<ItemPromoVModel>> allPromoItemMap = itemPromos.Where(o => o.ItemType != OrderDishItemType.None).GroupBy(o => o.Id).ToDictionary(o => o.Key, o => o.ToList());
                foreach (var item in items)
                {
                    if (allPromoItemMap.TryGetValue(item.Id, out var refPromos))
                    {
                        var promoExtra = item.PromoExtraVm;
                        // New extras are appended to the item's existing PromoExtraVm list and
                        // written back with RefreshPromoExtra.
                        promoExtra.AddRange(refPromos.Select(p => CastToPromoExtraVM(roundOffPromo, p)));
                        item.RefreshPromoExtra(promoExtra);
                    }
                }
                Dictionary<long, List<ItemPromoVModel>> allPromoFeeMap = itemPromos.Where(o => o.ItemType == OrderDishItemType.None).GroupBy(o => o.Id).ToDictionary(o => o.Key, o => o.ToList());
                // Only discountable fees can match, because fee entries were only created for
                // mainFees.
                foreach (var fee in mainFees)
                {
                    if (allPromoFeeMap.TryGetValue(fee.Id, out var refPromos))
                    {
                        var promoExtra = fee.PromoExtraVm;
                        promoExtra.AddRange(refPromos.Select(p => CastToPromoExtraVM(roundOffPromo, p)));
                        fee.RefreshPromoExtra(promoExtra);
                    }
                }

            }
        }

        /// <summary>
        /// 为了缓存计算中那些无需变化的配置数据，所以采用了下面复杂的方式来处理
        /// </summary>
        private T GetOrAddPromoConfig<T>( PromoBaseVModel promoVM, string productId, Type type, Func<string, T> getFunc)
        {
            // The cache key joins the promo's runtime type name, its Id and the requested type
            // name. productId is not part of the key, so the first value fetched for a key is
            // returned for every later productId.
            var key = $"{promoVM.GetType(). FullName}_{promoVM.Id}_{type.FullName}";
            if (promosConfigMap.TryGetValue(key,out var value))
            {
                // The stored object is cast back to T. This relies on each key always being stored
                // with the same T, which the type name in the key is meant to carry.
                return (T)value;
            }
            // On a miss, getFunc runs once for this call and its result is stored under the key
            // before it is returned.
            var newValue = getFunc.Invoke(productId);
            promosConfigMap[key] = newValue;
            return newValue;
        }
    }
}
