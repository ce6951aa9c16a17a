/*
 * Splits the promotional part of each successful payment across an order's dishes and service
 * fees. CalcOrderPromos first zeroes the pay-promo fields on every fee and item. It then walks
 * Pays in order, working out each pay's promo and income from its payment type. Each pay's promo
 * is shared over the eligible sub-items and fees in proportion to what each line still carries,
 * and rounding leftovers are moved onto one final line. The result is written back both as
 * PayPromoAmount/ItemPayPromoAmount and as Payment-type entries in each line's PromoExtraVm.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{
    /// <summary>
    /// 消费逻辑
    /// </summary>
    public partial class ConsumptionLogic
    {
        /// <summary>
        /// 计算优惠活动
        /// </summary>
        private void CalcOrderPromos()
        {
            var items = OrderItems;
            var fees = OrderFees;
            // 因为计算过程重新分配菜品和费用优惠金额因此先清空
            foreach (var fee in fees)
            {
                // Every later step adds to these fields with +=, so without this reset a second
                // call would stack shares on top of the previous run's.
                fee.PayPromoAmount = 0;
            }
            foreach (var item in items)
            {
                item.ItemPayPromoAmount = 0;
            }
            foreach (var payMo in Pays)
            {
                ConsumptionPayData pay = payMo.Pay;
                // A failed pay carries neither income nor promo and takes no part in the sharing
                // below.
                if (!pay.IsSuccessPay)
                {
                    pay.PaidIncomeAmount = 0;
                    pay.PaidPromoAmount = 0;
                    continue;
                }

                switch (pay.PaymentPatternType)
                {
                    case PaymentPatternType.MemberCard:
                        // For a member card, the gift-funded part counts as promo only when
                        // MemberGifPayIncomeRule is 0; under any other rule the whole card payment
                        // stays income.
                        pay.PaidPromoAmount = (pay.PaymentPatternExtraVm.MemberGifPayIncomeRule == 0) ? pay.GiftPaidAmount : 0;
                        break;
                    case PaymentPatternType.MeiTuanCoupon:
                    case PaymentPatternType.DouYinCoupon:
                    case PaymentPatternType.JingDongCoupon:
                    case PaymentPatternType.TaobaoCoupon:
                        // For a coupon the promo is its face value minus what it cost; a coupon
                        // that pays 50 and cost 40 gives promo 10 and income 40.
                        pay.PaidPromoAmount = pay.PaidAmount - pay.CouponCostAmount;
                        break;
                    case PaymentPatternType.CashCoupon:
                        pay.PaidPromoAmount = pay.PaidAmount - pay.CouponCostAmount;
                        break;
                    case PaymentPatternType.MemberScorePay:
                    case PaymentPatternType.Credit:
                        // This is all or nothing: a ratio of 100 makes the whole payment income,
                        // and any other ratio makes the whole payment promo.
                        if (pay.PaymentPatternExtraVm.RealIncomeRatio == 100)
                        {
                            pay.PaidPromoAmount = 0;
                        }
                        else
                        {
                            pay.PaidPromoAmount = pay.PaidAmount;
                        }
                        break;
                    default:
                        // With RealIncomeRule 0, income is PaidAmount * RealIncomeRatio / 100 to
                        // two decimals and the rest is promo; 100 paid at ratio 95 gives promo
                        // 5.00. Under any other rule this branch assigns nothing, so
                        // PaidPromoAmount keeps the value it already held.
                        if (pay.PaymentPatternExtraVm.RealIncomeRule == 0)
                        {
                            pay.PaidPromoAmount = pay.PaidAmount - (pay.PaidAmount * pay.PaymentPatternExtraVm.RealIncomeRatio / 100m).ToFixed(2);
                        }
                        break;
                }

                // Income is always what is left after the promo, so both fields sum to PaidAmount;
                // 100 paid with promo 5 gives income 95.
                pay.PaidIncomeAmount = pay.PaidAmount - pay.PaidPromoAmount;
                if (pay.PaidPromoAmount != 0)
                {
                    IEnumerable<OrderItemData> promoItems = items.Where(im => im.IsPayItemPromoAble()); // 根据优惠菜品  减去该支付对应的原始金额(不做金额校验只做具体的菜品过滤)
                    List<OrderItemData> totalItems = new List<OrderItemData>();
                    foreach (OrderItemData promoItem in promoItems)
                    {
                        List<OrderItemData> allDishItems = new List<OrderItemData>();
                        // Fills allDishItems with the sub-items of the promo-able item through
                        // _subItemCache, and only those that allow a pay promo join the sharing
                        // base.
                        OrderModel.GetItemAllSubItemsCached(_subItemCache, allDishItems, promoItem);
                        totalItems.AddRange(allDishItems.Where(im => im.IsAllowPayPromo()));
                    }
                    IEnumerable<OrderFeeData> curFees;
                    // Member-score pays and all coupon types may only cut fees whose service-fee
                    // plan allows coupons; every other pay type cuts only discountable fees.
                    if (pay.PaymentPatternType == PaymentPatternType.MemberScorePay || pay.PaymentPatternType == PaymentPatternType.CashCoupon || pay.PaymentPatternType == PaymentPatternType.MeiTuanCoupon || pay.PaymentPatternType == PaymentPatternType.JingDongCoupon || pay.PaymentPatternType == PaymentPatternType.DouYinCoupon || pay.PaymentPatternType == PaymentPatternType.TaobaoCoupon)
                    {
                        curFees = fees.Where(im => im.FeeRuleVm?.ServiceFeePlan.AllowUseCoupon == 1);
                    }
                    else
                    {
                        curFees = fees.Where(im => im.IsDiscountFee);
                    }
                    // The cutable total is what the lines still carry after their earlier promos,
                    // the same base each line's share below is taken from.
                    decimal totalCutableAmount = totalItems.Sum(im => im.ItemOriginAmount - im.GetItemTotalPromoAmount()) + curFees.Sum(im => im.OriginAmount - im.GetItemTotalPromoAmount());
                    // The share is capped at what the lines can still absorb; a promo of 30 over
                    // lines carrying 20 shares only 20, and the other 10 is placed on no line.
                    decimal totalShareAmount = Math.Min(totalCutableAmount, pay.PaidPromoAmount);

                    // This guard also keeps the division on the next lines from dividing by zero.
                    if (totalShareAmount > 0 && totalCutableAmount > 0)
                    {
                        // 支付对应的优惠
                        decimal leftShareAmount = totalShareAmount;
                        List<ItemPromoVModel> itemPromos = new List<ItemPromoVModel>();
                        // One ratio applies to every line; sharing 10 over a cutable total of 40
                        // gives 0.25, so a line still carrying 8 receives 2.00.
                        decimal shareRatio = totalShareAmount / totalCutableAmount;
                        foreach (OrderFeeData feeMo in curFees)
                        {
                            // Once rounding has used up the share, the remaining fees receive
                            // nothing.
                            if (leftShareAmount <= 0)
                            {
                                break;
                            }
                            // A fee entry gets ItemType None and ItemId 0. The fee dictionary
                            // built later uses ItemType None to pick these entries out of
                            // itemPromos.
                            ItemPromoVModel feeItemPromo = new ItemPromoVModel { Id = feeMo.Id, ItemId = 0, ItemType = OrderDishItemType.None, Num = 1, Name = feeMo.FeeTypeName, PromoAmount = ((feeMo.OriginAmount - feeMo.GetItemTotalPromoAmount()) * shareRatio).ToFixed(2), ItemProperty = OrderDishProperty.None };
                            // Shares that round to zero are not recorded, so the fee gets no entry
                            // and no amount for this pay.
                            if (feeItemPromo.PromoAmount > 0)
                            {
                                feeMo.PayPromoAmount += feeItemPromo.PromoAmount;
                                leftShareAmount -= feeItemPromo.PromoAmount;
                                itemPromos.Add(feeItemPromo);
                            }
                        }
                        // Fees are served first, and items are visited only while some of the
                        // share is still unassigned.
                        if (leftShareAmount > 0)
                        {
                            foreach (OrderItemData mainItem in totalItems)
                            {
                                if (leftShareAmount <= 0)
                                {
                                    break;
                                }
                                decimal neddPromoAmount = mainItem.ItemOriginAmount - mainItem.GetItemTotalPromoAmount();
                                // A line already fully covered by earlier promos has nothing left
                                // to cut.
                                if (neddPromoAmount <= 0)
                                {
                                    continue;
                                }
                                decimal shareDishAmount = neddPromoAmount * shareRatio;
                                shareDishAmount = shareDishAmount.ToFixed(2);
                                // Skips shares that rounded down to 0.00, so an item gets no
                                // zero-amount entry.
                                if (shareDishAmount < 0.0000001m)
                                {
                                    continue;
                                }

                                itemPromos.Add(new ItemPromoVModel { Id = mainItem.Id, ItemId = mainItem.ItemId, ItemType = mainItem.ItemType, Num = mainItem.ItemNum, ParentId = mainItem.ParentItemId, PromoAmount = shareDishAmount, PromoValue = shareDishAmount, Name = mainItem.ItemName, ItemProperty = mainItem.DishProperty });
                                mainItem.ItemPayPromoAmount += shareDishAmount;
                                leftShareAmount -= shareDishAmount;
                            }
                        }
                        // 支付分摊 最后一个分摊节点保持完整分摊
                        if (leftShareAmount != 0)
                        {
                            // Rounding is settled on the last item that already has an entry and
                            // can take the remainder without going below zero. For example,
                            // sharing 10 over three items each carrying 10 gives 3.33 apiece; the
                            // 0.01 left over goes to the last one, making it 3.34.
                            OrderItemData item = totalItems.LastOrDefault(im => itemPromos.Any(p => p.Id == im.Id && p.PromoAmount + leftShareAmount >= 0));
                            if (item != null)
                            {
                                ItemPromoVModel itempromo = itemPromos.FirstOrDefault(im => im.Id == item.Id);
                                if (itempromo != null)
                                {
                                    itempromo.PromoAmount += leftShareAmount;
                                    item.ItemPayPromoAmount += leftShareAmount;
                                    leftShareAmount = 0;
                                }
                            }
                        }
                        if (leftShareAmount < 0)
                        {
                            // If the overshoot is larger than any one entry can take without going
                            // below zero, it falls to the last item entry that is still positive,
                            // with no check that the result stays non-negative.
                            OrderItemData item = totalItems.LastOrDefault(im => itemPromos.Any(p => p.Id == im.Id && p.PromoAmount > 0));
                            if (item != null)
                            {
                                ItemPromoVModel itempromo = itemPromos.FirstOrDefault(im => im.Id == item.Id);
                                if (itempromo != null)
                                {
                                    itempromo.PromoAmount += leftShareAmount;
                                    item.ItemPayPromoAmount += leftShareAmount;
                                    leftShareAmount = 0;
                                }
                            }
                        }
                        // 最后一个分摊费用
                        if (leftShareAmount != 0)
                        {
                            // Fees receive the leftover only if no item entry could take it, for
                            // example when no item got a share at all.
                            OrderFeeData item = curFees.LastOrDefault(im => itemPromos.Any(p => p.Id == im.Id && p.PromoAmount + leftShareAmount >= 0));
                            if (item != null)
                            {
                                ItemPromoVModel itempromo = itemPromos.FirstOrDefault(im => im.Id == item.Id);
                                if (itempromo != null)
                                {
                                    itempromo.PromoAmount += leftShareAmount;
                                    item.PayPromoAmount += leftShareAmount;
                                    leftShareAmount = 0;
                                }
                            }
                        }
                        if (leftShareAmount < 0)
                        {
                            OrderFeeData item = curFees.LastOrDefault(im => itemPromos.Any(p => p.Id == im.Id && p.PromoAmount > 0));
                            if (item != null)
                            {
                                ItemPromoVModel itempromo = itemPromos.FirstOrDefault(im => im.Id == item.Id);
                                if (itempromo != null)
                                {
                                    itempromo.PromoAmount += leftShareAmount;
                                    item.PayPromoAmount += leftShareAmount;
                                    leftShareAmount = 0;
                                }
                            }
                        }
                        // 计算该操作项对应的优惠列表 更新到对应的 order item 的  PromoExtraVm 字段中
                        foreach (var mainItem in OrderItems.Where(im => im.IsPayItemPromoAble()))
                        {
                            // 未直接分摊的菜品 汇总其子项的优惠
                            if (!itemPromos.Any(im => im.Id == mainItem.Id))
                            {
                                // A promo-able top-level item that got no direct entry, because
                                // only its sub-items were shared, gets a summary entry summing its
                                // sub-items' entries. The summary's PromoValue holds this pay's
                                // whole share rather than the item's own part.
                                List<OrderItemData> subItems = new List<OrderItemData>();
                                OrderModel.GetItemAllSubItemsCached(_subItemCache, subItems, mainItem);
                                var relaPromos = itemPromos.Where(im => subItems.Any(sub => sub.Id == im.Id));
                                ItemPromoVModel sumpro = new ItemPromoVModel { Id = mainItem.Id, ItemId = mainItem.ItemId, ItemType = mainItem.ItemType, Num = mainItem.ItemNum, ParentId = mainItem.ParentItemId, PromoAmount = relaPromos.Sum(im => im.PromoAmount), Name = mainItem.ItemName, PromoValue = totalShareAmount, ItemProperty = mainItem.DishProperty };
                                sumpro.PromoValue = totalShareAmount;
                                mainItem.ItemPayPromoAmount += sumpro.PromoAmount;
                                itemPromos.Add(sumpro);
                            }
                        }
                        // Only entries with ItemType Dish reach the order items here, grouped by
                        // line Id so that each item's entries can be found in one lookup.
                        Dictionary<long, List<ItemPromoVModel>> dicPromo = itemPromos.Where(im => im.ItemType == OrderDishItemType.Dish).GroupBy(im => im.Id).ToDictionary(im => im.Key, im => im.ToList());
                        foreach (OrderItemData item in items)
                        {
                            if (dicPromo.TryGetValue(item.Id, out var promos))
                            {
                                var list = item.PromoExtraVm;
                                // Every existing Payment-type entry on the line is removed before
                                // this pay's entries are added. After the refresh, the only
                                // Payment-type entries left on the line are the ones from this
                                // pay.
                                list.RemoveAll(im => im.Type == (int)PromoReplaceType.Payment);
                                list.AddRange(promos.Select(im => new ItemPromoExtraVModel { Name = pay.PaymentName, Type = (int)PromoReplaceType.Payment, TargetId = pay.Id, Amount = im.PromoAmount }));
                                item.RefreshPromoExtra(list);
                            }
                        }
                        // Fee entries are the ones built with ItemType None above. They are
                        // written to each fee's PromoExtraVm the same way as dish entries.
                        Dictionary<long, List<ItemPromoVModel>> dicFeePromo = itemPromos.Where(im => im.ItemType == OrderDishItemType.None).GroupBy(im => im.Id).ToDictionary(im => im.Key, im => im.ToList());
                        foreach (OrderFeeData fee in fees)
                        {
                            if (dicFeePromo.TryGetValue(fee.Id, out var promos))
                            {
                                var list = fee.PromoExtraVm;
                                list.RemoveAll(im => im.Type == (int)PromoReplaceType.Payment);
                                list.AddRange(promos.Select(im => new ItemPromoExtraVModel { Name = pay.PaymentName, Type = (int)PromoReplaceType.Payment, TargetId = pay.Id, Amount = im.PromoAmount }));
                                fee.RefreshPromoExtra(list);
                            }
                        }
                    }
                }
            }
        }
    }
}
