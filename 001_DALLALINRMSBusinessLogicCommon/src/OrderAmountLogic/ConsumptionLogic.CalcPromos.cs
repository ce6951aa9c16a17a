/*
 * Works out which promotions apply to the consumption and writes the results back onto the order.
 * It first gathers candidates, which are the activities plus the member's coupons. It then builds
 * the selected list from stored consumption promos and member pay promos, swaps each selection for
 * a deep clone of its matching candidate, and drops selections that fail the scope check. Auto-use
 * promotions are added next, in two passes: card-bound ones first, then the rest. The promo engine
 * then runs over the order lines, and its per-promotion allocations drive record creation, coupon
 * zeroing and not-use reasons. Candidates, selections and ConsumptionPromos are shared state
 * mutated throughout, so the order of steps matters.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.PayPromo;
using DALLALIN.RMS.BusinessLogicCommon.Utils;

using System.Data;
using System.Diagnostics;
using System.Text.Json.Nodes;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic {
    public partial class ConsumptionLogic {
        /// <summary>
        /// Runs as one pass. Any exception stops it partway and is only handed to LogError, so
        /// whatever was changed before the throw stays changed.
        /// </summary>
        private void CalcPromos()
        {
            try {
                //初始化错误记录容器
                PromoTimePoints ??= [];

                List<OrderItemData> itemVms = OrderItems;
                List<OrderFeeData> feeVms = OrderFees;

                #region 促销活动（未调用计算，叠加类别、叠加界面设置已完成）

                // Collects candidates: all activities first, then member coupons, but coupons only
                // when a member card is present and at least one coupon exists.
                var promoBaseVms = new List<PromoBaseVModel>();
                //活动数据
                if (totalPromoActivites is null) {
                    totalPromoActivites = [];
                }

                promoBaseVms.AddRange(totalPromoActivites);

                //优惠券
                if (CardInfo != null && MemberCoupons != null && MemberCoupons.Count > 0) {
                    promoBaseVms.AddRange(MemberCoupons);
                }

                //涉及叠加，计算可享用促销
                promoBaseVms = [.. promoBaseVms.OrderBy(pb => pb.ApplySortIndex)];

                // Clears every candidate's reason so the scope checks below start fresh. Because
                // the list was sorted by ApplySortIndex, the later FirstOrDefault lookups by Id
                // pick the candidate with the lowest index when Ids repeat.
                foreach (var p in promoBaseVms.ToList()) {
                    p.NotUseReason = string.Empty;
                    SetActivityDetails(p);
                }

                // Creating an empty list here lets the Where and RemoveAll calls below run without
                // null checks.
                if (ConsumptionPromos is null) {
                    ConsumptionPromos = [];
                }

                //已选优惠券
                var chooseEvents = new List<PromoBaseVModel>();

                // Only consumption promos whose stored promotion has no not-used reason are treated
                // as already chosen.
                chooseEvents = [.. from e in ConsumptionPromos where e.ExtraVm.PromoInfoVm != null && string.IsNullOrEmpty(e.ExtraVm.PromoInfoVm.NotUseReason) select ConvertToPromoVM(e)];
                //会员选择的优惠券、购物券
                var memberCoupons = GetPayPromos();

                // Pay promos the member picked are appended after the stored consumption promos,
                // so they take part in the same replacement loop.
                if (memberCoupons != null && memberCoupons.Count > 0) {
                    chooseEvents.AddRange(memberCoupons);
                }

                //获取活动参与后支付完成情况
                var memberPayStatus = MemberPayStatus.All;

                // Status defaults to All, so an order with no successful payment is treated as
                // fully member-paid.
                var vPays = Pays.Where(p => p.Pay.IsSuccessPay).ToArray();

                if (vPays.Length != 0) {
                    // Only successful payments count. A mix of member and non-member payments gives
                    // PartPay; with no counted payments the status stays All.
                    if (vPays.Any(pyay => IsMemberPay(pyay)) && vPays.Any(pyay => !IsMemberPay(pyay)))//部分会员支付
                    {
                        memberPayStatus = MemberPayStatus.PartPay;
                    } else if (vPays.All(p => IsMemberPay(p))) {
                        memberPayStatus = MemberPayStatus.All;
                    } else {
                        // Reached only when no successful payment is a member pay.
                        memberPayStatus = MemberPayStatus.None;
                    }
                }

                foreach (var p in chooseEvents) {
                    // Gives every selection the config lookup before the replacement loop. Manual
                    // selections and selections with no matching candidate keep their own object
                    // and this function.
                    p.GetConfigFunc = GetOrAddPromoConfig<object>;
                }

                // Replaces each non-manual selection with a deep clone of the candidate that has
                // the same Id. Engine changes to the selection therefore do not alter the
                // candidate objects, which carry the reasons shown to the user. Example: a
                // selected coupon with Id 5 and used count 2 becomes a clone of candidate 5, still
                // with used count 2.
                for (var num = 0; num < chooseEvents.Count; num++) {
                    var promo = chooseEvents[num];

                    if (promo.PType == OrderPromoType.Manual)
                        continue;

                    PromoBaseVModel promoBase = null;

                    if (promo.PType == OrderPromoType.Coupon) {
                        // Coupons are matched by their coupon Id like everything else; a default key
                        // never matches, so a selection with an unset key keeps its original
                        // object.
                        promoBase = promoBaseVms.FirstOrDefault(b => b.Id != default && b.Id == promo.Id);
                    } else {
                        promoBase = promoBaseVms.FirstOrDefault(b => b.Id != default && b.Id == promo.Id);
                    }

                    if (promoBase is null)
                        continue;

                    var b = ObjectCopyUtil.DeepCloneByEmit(new List<PromoBaseVModel>() { promoBase }).FirstOrDefault();

                    if (b is BaseCouponVModel item) {
                        // Carries over the used count from the selection, not the candidate's own
                        // count.
                        item.CurrentUsedNum = ((BaseCouponVModel)promo).CurrentUsedNum;
                    }

                    chooseEvents[num] = b;
                }

                var vms = new List<PromoBaseVModel>();

                // Resets the reason first so any reason present after a failed CanApplyByScope
                // comes from this check alone. Failed selections are only collected here and
                // removed afterwards.
                foreach (var p in chooseEvents) {
                    p.NotUseReason = string.Empty;

                    if (!p.CanApplyByScope(MainOrder.Order, memberPayStatus, CardInfo, PromoTimePoints)) {
                        vms.Add(p);
                    }
                }

                //主单可参与的限时促销
                var mainActivities = promoBaseVms.Where(b => b.PType is OrderPromoType.PromoActivity or OrderPromoType.MemberActivity).GroupBy(b => b.Id).ToDictionary(g => g.Key, g => g.First());

                if (vms.Count > 0) {
                    //去除无法参与的促销记录，赋给原始提示
                    foreach (var item in vms) {
                        // Only activity and member-activity candidates are in the dictionary, one
                        // per Id, so a failed coupon selection passes its reason to no candidate.
                        mainActivities.TryGetValue(item.Id, out var pitem);

                        if (pitem != null) {
                            pitem.NotUseReason = item.NotUseReason;
                        }

                        // Removal loops over the failed list rather than chooseEvents, so
                        // chooseEvents is not changed while it is being enumerated.
                        chooseEvents.Remove(item);
                    }
                }

                //叠加是否屏蔽自动使用的权益卡
                var revokeCardType = MainOrder.Order.BusinessExtraVm?.HasRevokeActivityPromo ?? false;

                // Auto-adds card-bound promotions only when the consumption has an equities card
                // and a member card. A candidate already carrying a reason, for example from a
                // failed selection above, is left alone.
                if (Consumption.EquitiesCardId > 0 && CardInfo != null) {
                    //遍历活动促销
                    foreach (var promo in promoBaseVms) {
                        if (promo.IsUseEquitiesCard || promo.EquitiesCardId == Consumption.EquitiesCardId) {
                            //设置不可用活动的原因
                            if (string.IsNullOrWhiteSpace(promo.NotUseReason)) {
                                if (promo.CanApplyByScope(MainOrder.Order, memberPayStatus, CardInfo, PromoTimePoints)) {
                                    // The Id check treats a candidate with the default Id as never
                                    // chosen, so such a candidate is added whenever it passes
                                    // scope and is auto-use.
                                    if (!chooseEvents.Any(b => b.Id != default && b.Id == promo.Id)) {
                                        if (promo.IsAutoUse(CurrentChannelType) && !revokeCardType) {
                                            chooseEvents.Add(promo);
                                        }
                                    }
                                } else {
                                    mainActivities.TryGetValue(promo.Id, out var pitem);

                                    //说明在券里面
                                    if (pitem != null) {
                                        pitem.NotUseReason = promo.NotUseReason;
                                    }
                                }
                            }
                        }
                    }
                }

                //获取自动叠加 根据权益卡类型处理自动使用
                foreach (var promo in promoBaseVms) {
                    // Second auto pass, for promotions not tied to an equities card. Member
                    // activities are considered only when a member card is present. The config
                    // lookup is set before CanApplyByScope runs.
                    if (!promo.IsUseEquitiesCard && string.IsNullOrWhiteSpace(promo.NotUseReason)) {
                        if (CardInfo is not null || promo.PType != OrderPromoType.MemberActivity) {
                            promo.GetConfigFunc = GetOrAddPromoConfig<object>;

                            if (promo.CanApplyByScope(MainOrder.Order, memberPayStatus, CardInfo, PromoTimePoints)) {
                                if (!chooseEvents.Any(b => b.Id != default && b.Id == promo.Id)) {
                                    if (promo.IsAutoUse(CurrentChannelType) && !revokeCardType) {
                                        chooseEvents.Add(promo);
                                    }
                                }
                            } else {
                                // For an activity, the dictionary entry is usually this same
                                // candidate, so the reason stays as set. For a coupon there is no
                                // entry and nothing is copied.
                                mainActivities.TryGetValue(promo.Id, out var pitem);

                                //说明在券里面
                                if (pitem != null) {
                                    pitem.NotUseReason = promo.NotUseReason;
                                }
                            }
                        }
                    }
                }

                #endregion 促销活动（未调用计算，叠加类别、叠加界面设置已完成）

                #region 计算限时促销活动（No ItemCopy）（已调用计算，叠加设置已完成）

                // Only dishes not returned and fees not refunded are priced. Unless
                // _skipItemCloneInPromoEngine is set, the engine gets clones, so order lines are
                // changed only through CreatePromoRecord and SetOrderItemPromoAmounts.
                List<IOrderItem> mainItems = _skipItemCloneInPromoEngine ? [.. OrderItems.Where(o => o.IsReturn != 1).Select(m => m as IOrderItem), .. feeVms.Where(f => f.IsPrepareAmountRefund != 1).Select(f => f as IOrderItem)]
                             : [.. OrderItems.Where(o => o.IsReturn != 1).Select(m => m.DeepCloneByEmit() as IOrderItem), .. feeVms.Where(f => f.IsPrepareAmountRefund != 1).Select(f => f.DeepCloneByEmit() as IOrderItem)];

                // With selections present, the engine runs and all results are written back.
                // Without selections, the engine still runs, in the else branch, but nothing is
                // written back.
                if (chooseEvents.Count > 0) {
                    //服务费的处理，优先需要处理计算
                    Orders.ForEach(order => order.CalculateServiceFee());

                    // Engine order: priority ascending, then the higher ApplySortIndex first within
                    // the same priority.
                    chooseEvents = [.. chooseEvents.OrderBy(pb => pb.GetPriority()).ThenByDescending(e => e.ApplySortIndex)];

                    // Repeats the detail setup because chooseEvents now also holds clones and
                    // auto-added candidates.
                    foreach (var item in chooseEvents) {
                        SetActivityDetails(item);
                    }

                    // The engine sees only successful payments, the same set that decided
                    // memberPayStatus.
                    promoEngine = new(MainOrder.Order, mainItems, chooseEvents, CardInfo, PromoTimePoints, memberPayStatus, Pays.Where(p => p.Pay.IsSuccessPay), CurrentChannelType) {
                        Strategy = PromoStrategy
                    };

                    promoEngine.CalcOrderPromo();

                    // Maps each applied promotion object to the allocation lines it produced on
                    // items and fees.
                    var promoOfitem = promoEngine.PromoOfItems;

                    //清理不再适用的自动优惠
                    ConsumptionPromos.RemoveAll(a => a.IsManual == 0 && !promoOfitem.Keys.Any(k => k.Id == a.ActivityId));

                    //优惠券验证，如果所有菜品分摊都未抵扣则证明优惠券不可用
                    var coupons = ConsumptionPromos.Where(b => b.PromoType == OrderPromoType.Coupon && !promoOfitem.Keys.Any(k => k.PType == OrderPromoType.Coupon && k.Id == b.ActivityId));

                    // The query is lazy and is re-evaluated by the foreach. The loop changes only
                    // amounts, items and reasons, not PromoType or ActivityId, so the set of
                    // coupons stays the same.
                    if (coupons.Any()) {
                        foreach (var coupon in coupons) {
                            // This generic reason is kept unless the matching selection carries a
                            // non-blank reason from the engine.
                            var nullReason = "未抵扣到金额";

                            if (chooseEvents.FirstOrDefault(c => c.Id != default && c.Id == coupon.ActivityId)?.NotUseReason is string promoNullReason && !string.IsNullOrWhiteSpace(promoNullReason)) {
                                nullReason = promoNullReason;
                            }

                            coupon.ItemPromoAmount = coupon.CompItemPromoAmount = coupon.SubItemPromoAmount = coupon.TotalPromoAmount = 0;

                            coupon.ExtraVm.PromoItems = [];

                            coupon.ExtraVm.PromoInfoVm.NotUseReason = nullReason;

                            // This is the first stored promo with the same ActivityId, possibly
                            // the coupon object itself. With a default ActivityId it is null and
                            // no refresh happens.
                            var thisCoupon = ConsumptionPromos.FirstOrDefault(e => e.ActivityId != default && e.ActivityId == coupon.ActivityId);

                            if (thisCoupon is not null) {
                                thisCoupon.ExtraVm.PromoInfoVm.NotUseReason = nullReason;
                                thisCoupon.RefreshExtraVm(thisCoupon.ExtraVm);
                            }
                        }
                    }

                    // Stays empty when the engine allocated nothing.
                    var promoIdAndPmis = new Dictionary<long, List<ItemPromoVModel>>();

                    //按明细分摊
                    if (promoOfitem.Count > 0) {
                        // Allocation lines are grouped by promo id.
                        promoIdAndPmis = promoOfitem.GroupBy(kvp => kvp.Key.Id).ToDictionary(g => g.Key, g => g.SelectMany(kvp => kvp.Value).ToList());

                        foreach (var activity in promoBaseVms) {
                            // Rebuilds the Id lookup for each candidate, keeping the first key per
                            // Id. A default Id never matches.
                            if (promoOfitem.Keys.Where(k => k.Id != default).GroupBy(k => k.Id).ToDictionary(g => g.Key, g => g.First()).TryGetValue(activity.Id, out var calcActivity)) {
                                if (promoOfitem[calcActivity].Count > 0) {
                                    activity.NotUseReason = string.Empty;
                                } else if (promoIdAndPmis.TryGetValue(calcActivity.Id, out var promoItems)) {
                                    if (promoItems is null || promoItems.Count == 0) {
                                        activity.NotUseReason = calcActivity.NotUseReason;
                                    }
                                } else {
                                    activity.NotUseReason = "没有适用菜品";
                                }

                                //BaseCouponVModel 类型的activity拷贝一次计算后的活动促销的次数信息
                                if (calcActivity is BaseCouponVModel calCoupon && activity is BaseCouponVModel cActivity) {
                                    cActivity.CurrentUsedNum = calCoupon.CurrentUsedNum;
                                    cActivity.RealUsedNum = calCoupon.RealUsedNum;
                                }
                            } else {
                                // The candidate was not applied. Its reason is taken from the
                                // selection with the same Id.
                                var reasonVm = chooseEvents.FirstOrDefault(b => b.Id == activity.Id);

                                activity.NotUseReason = reasonVm?.NotUseReason ?? string.Empty;

                                // Any non-blank reason is replaced with the generic
                                // no-applicable-dishes text, while an empty reason stays empty.
                                if (!string.IsNullOrWhiteSpace(activity.NotUseReason)) {
                                    activity.NotUseReason = "没有适用菜品";
                                }

                                //BaseCouponVModel 类型的activity拷贝一次计算后的活动促销的次数信息
                                if (reasonVm is BaseCouponVModel toActivity && activity is BaseCouponVModel fromCalActivity) {
                                    fromCalActivity.CurrentUsedNum = toActivity.CurrentUsedNum;
                                    fromCalActivity.RealUsedNum = toActivity.RealUsedNum;
                                }
                            }
                        }

                        // Records are created only for promotions that produced at least one
                        // allocation line.
                        foreach (var (p, promoResult) in promoOfitem) {
                            if (promoResult?.Count > 0) {
                                //将活动赋值
                                CreatePromoRecord(p, promoResult);
                            }
                        }
                    } else {
                        //没有自动促销时
                        foreach (var promo in chooseEvents) {
                            // The engine allocated nothing. Manual and pay-coupon selections are
                            // skipped; every other selection's candidate gets the selection's
                            // reason, or the no-applicable-dishes text when that reason is blank.
                            if (promo.PType == OrderPromoType.Manual
                                || promo.PType == OrderPromoType.PayCashCoupon
                                || promo.PType == OrderPromoType.PayGroupCoupon) {
                                continue;
                            }

                            var activity = promoBaseVms.FirstOrDefault(b => b.Id == promo.Id);

                            if (activity != null) {
                                activity.NotUseReason = promo?.NotUseReason ?? string.Empty;

                                if (string.IsNullOrWhiteSpace(activity.NotUseReason)) {
                                    activity.NotUseReason = "没有适用菜品";
                                }
                            }
                        }
                    }
                } else {
                    // Still runs with the empty selection list, so promoEngine is replaced on
                    // every pass.
                    promoEngine = new(MainOrder.Order, mainItems, chooseEvents, CardInfo, PromoTimePoints, memberPayStatus, Pays.Where(p => p.Pay.IsSuccessPay), CurrentChannelType) {
                        Strategy = PromoStrategy
                    };

                    promoEngine.CalcOrderPromo();
                }

                #endregion 计算限时促销活动（No ItemCopy）（已调用计算，叠加设置已完成）

                // Runs after both branches, so item promo amounts are set even when nothing was
                // selected.
                SetOrderItemPromoAmounts();

                //赠送菜品，判断此时是否拥有关联的赠送优惠，不存在时取消赠送
                foreach (var item in OrderItems) {
                    // A gift dish stays free only while a manual present promo matches its
                    // GroupUniFlag; otherwise the dish and its sub-items lose the free type.
                    if (item.FreeType == FreeDishType.Present && !ConsumptionPromos.Any(a => a.PromoCode == PromotionCode.POS_MANUAL_FREE && a.ItemGroupUniFlag == item.GroupUniFlag)) {
                        // Removes the free type from the dish and its sub-items.
                        FixDishFreeType(item);
                    }
                }
            } catch (Exception ex) {
                // When LogError is null, the exception is dropped without any trace.
                LogError?.Invoke("计算促销错误！", ex);
            }
        }
    }
}
