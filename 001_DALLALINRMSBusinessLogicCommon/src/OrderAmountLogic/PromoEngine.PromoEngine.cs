/*
 * Applies an order's promotion rules in priority order to one shared PromoState, skipping any rule
 * that clashes with a rule already applied. Under the MutexGroupBest strategy, it then retries
 * each skipped rule and keeps whichever of the two gives the larger total discount. The
 * constructor builds a PromoContext that splits the order items into product items and fee items.
 * Rules change the state through Apply and RecordApplied; the engine undoes a rule with Revert, or
 * restores the state from snapshots that copy four of its collections. Test checks one promo
 * against a snapshot and always puts the state back afterwards.
 */
using System.Collections.Concurrent;

using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.PayPromo;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

public class PromoEngine
{
    /// <summary>
    /// The rules as passed in; ApplyPromotions sorts a projection of them, so this list itself is
    /// never reordered.
    /// </summary>
    private List<PromoBaseVModel> _promoRules;
    private PromoContext _context;
    private IEnumerable<ConsumptionPayVModel> ConsumptionPays => _context.Pays;

    /// <summary>
    /// One instance for the engine's whole life, and nothing here clears it, so a second
    /// CalcOrderPromo call runs on top of the first call's results.
    /// </summary>
    private PromoState _state = new PromoState();

    public PromoContext Context => _context;
    public PromoState State => _state;

    /// <summary>
    /// The keys are the rules currently applied, and every mutex check tests against these keys.
    /// </summary>
    public Dictionary<PromoBaseVModel, List<ItemPromoVModel>> PromoOfItems => _state.PromoItemMaps;
    public Dictionary<long, List<PromoBaseVModel>> ItemOfPromos => _state.ProductPromoMaps;

    /// <summary>
    /// 必须使用工厂方法
    /// </summary>
    /// <param name="order"></param>
    /// <param name="orderItems"></param>
    /// <param name="promoRules"></param>
    /// <param name="cardInfo"></param>
    /// <param name="holidays"></param>
    /// <param name="memberPayStatus"></param>
    /// <param name="pays"></param>
    /// <param name="channel"></param>
    internal PromoEngine(OrderData order, List<IOrderItem> orderItems, List<PromoBaseVModel> promoRules, CardVModel cardInfo, List<DateTime> holidays, MemberPayStatus memberPayStatus, IEnumerable<ConsumptionPayVModel> pays, ChannelType channel)
    {
        _promoRules = promoRules;
        // Each list keeps only entries of its own concrete type, so an IOrderItem of any other
        // type is in neither list.
        _context = new PromoContext
        {
            Order = order,
            CardInfo = cardInfo,
            Holidays = holidays,
            MemberPayStatus = memberPayStatus,
            ChannelType = channel,
            Pays = pays,
            OrderItems = orderItems.Where(i => i is OrderItemData).Cast<OrderItemData>().ToList(),
            FeeItems = orderItems.Where(i => i is OrderFeeData).Cast<OrderFeeData>().ToList()
        };
    }

    /// <summary>
    /// 优惠策略
    /// </summary>
    public PromoStrategy Strategy { get; set; }

    /// <summary>
    /// 计算订单优惠
    /// </summary>
    public void CalcOrderPromo()
    {
        // Skipped candidates are tracked only under MutexGroupBest; under any other strategy a
        // conflicting rule simply stays skipped with its reason.
        var skippedMutexCandidates = ApplyPromotions(Strategy == PromoStrategy.MutexGroupBest);
        if (Strategy == PromoStrategy.MutexGroupBest && skippedMutexCandidates.Count > 0)
        {
            ApplyMutexBestCandidates(skippedMutexCandidates);
        }

        // Null entries are stripped only after all swaps are done, so callers of PromoOfItems get
        // lists without nulls.
        foreach (var itemPromos in PromoOfItems.Values)
        {
            itemPromos.RemoveAll(m => m == null);
        }
    }
    /// <summary>
    /// 执行优惠
    /// </summary>
    private List<(PromoBaseVModel Candidate, PromoBaseVModel ExistingRule)> ApplyPromotions(bool trackMutexCandidates)
    {
        var skippedMutexCandidates = new List<(PromoBaseVModel Candidate, PromoBaseVModel ExistingRule)>();
        // Each rule's priority is computed once and the rules run from the lowest value up.
        // OrderBy is stable, so rules with equal priority keep their input order.
        foreach (var rule in _promoRules.Select(p => (p, p.GetPriority())).OrderBy(t => t.Item2).Select(t => t.p))
        {
            // Cleared first so that a reason left from an earlier run does not stick to a rule
            // that now applies.
            rule.NotUseReason = string.Empty;
            // The keys are copied before this rule applies, so a rule is checked only against
            // rules applied earlier. In the first pass, the earlier-priority rule therefore wins
            // any clash.
            var conflictingRules = PromoOfItems.Keys.ToList();
            //已适用的规则属于不可叠加的规则，新优惠也是不可叠加
            //跳过这个优惠
            if (rule.PType != OrderPromoType.PayCashCoupon
                && rule.PType != OrderPromoType.PayGroupCoupon
                && rule.ExistMutexRule(conflictingRules, out var conflictRule))
            {
                // The skipped rule is paired with the rule it clashed with. Pay cash coupons and
                // pay group coupons never take this branch and go straight to the apply path.
                rule.NotUseReason = $"与[{conflictRule.Name}]不能同享";
                if (trackMutexCandidates && conflictRule != null)
                {
                    skippedMutexCandidates.Add((rule, conflictRule));
                }
            }
            else
            {
                bool shouldApply = true;
                // A plain coupon is blocked if any member score payment disallows coupon sharing,
                // and one such payment is enough. For example, with two score pays where only the
                // second disallows sharing, the coupon is still skipped.
                if (rule.PType == OrderPromoType.Coupon)
                {
                    var scorePays = ConsumptionPays.Where(p => p.Pay.PaymentPatternType == PaymentPatternType.MemberScorePay);
                    if (scorePays.Any())
                    {
                        foreach (var item in scorePays)
                        {
                            if (!item.Pay.PaymentPatternExtraVm.ScorePayIsCouponShare)
                            {
                                rule.NotUseReason = "与[积分抵扣]不能同享";
                                shouldApply = false;
                                break;
                            }
                        }
                    }
                }
                if (shouldApply)
                {
                    // When Apply adds no entry for the rule, GetValueOrDefault passes null to
                    // RecordApplied.
                    rule.Apply(_context, _state);
                    _state.RecordApplied(_state.PromoItemMaps.GetValueOrDefault(rule));
                }
            }
        }

        return skippedMutexCandidates;
    }

    /// <summary>
    /// 执行互斥逻辑
    /// </summary>
    /// <param name="skippedMutexCandidates"></param>
    private void ApplyMutexBestCandidates(List<(PromoBaseVModel Candidate, PromoBaseVModel ExistingRule)> skippedMutexCandidates)
    {
        // Candidates run in the order they were skipped, and each comparison sees the state left
        // by earlier swaps.
        foreach (var (candidate, existingRule) in skippedMutexCandidates)
        {
            // Skips the pair when the rule it clashed with is no longer applied, for example
            // because an earlier candidate already replaced it.
            if (candidate == null || existingRule == null || !PromoOfItems.ContainsKey(existingRule))
            {
                continue;
            }

            // Example: the total is 30 with the existing rule giving 10. Reverting leaves 20, and
            // a candidate worth 15 makes 35, which is above 30, so the swap stays. At 30 or less
            // the snapshot is restored, so ties keep the existing rule.
            decimal beforeTotalDiscount = GetCurrentTotalDiscount();
            StateSnapshot beforeState = CaptureStateSnapshot();

            // Only the clashing rule is removed, and the candidate is applied without a fresh
            // mutex check against the other applied rules.
            Revert(existingRule);

            candidate.NotUseReason = string.Empty;
            candidate.Apply(_context, _state);
            _state.RecordApplied(_state.PromoItemMaps.GetValueOrDefault(candidate));

            if (GetCurrentTotalDiscount() > beforeTotalDiscount)
            {
                // 当前规则享受的优惠更大, 替换
                existingRule.NotUseReason = $"已被更优的[{candidate.Name}]替换";
                candidate.NotUseReason = string.Empty;
            }
            else
            {
                // 当前规则享受的优惠太少, 跳过
                RestoreStateSnapshot(beforeState);
                // Rule reasons are not part of the snapshot, so both reasons are set explicitly
                // after the restore.
                existingRule.NotUseReason = string.Empty;
                candidate.NotUseReason = $"与[{existingRule.Name}]不能同享";
            }
        }
    }

    /// <summary>
    /// Sums PromoAmount over every applied rule's item entries, skipping nulls; this sum is the
    /// only measure used to pick between the two rules.
    /// </summary>
    private decimal GetCurrentTotalDiscount()
    {
        return _state.PromoItemMaps.Values.SelectMany(x => x).Where(m => m != null).Sum(m => m.PromoAmount);
    }

    /// <summary>
    /// Each list is copied, so later changes to the live lists do not alter the snapshot; the rule
    /// objects inside are the same instances.
    /// </summary>
    private StateSnapshot CaptureStateSnapshot()
    {
        return new StateSnapshot(
            _state.ProductPromoMaps.ToDictionary(x => x.Key, x => x.Value.ToList()),
            _state.PromoItemMaps.ToDictionary(x => x.Key, x => x.Value.ToList()),
            new Dictionary<long, decimal>(_state.ItemAppliedAmount),
            new Dictionary<long, decimal>(_state.ItemAppliedNum));
    }

    /// <summary>
    /// Refills the existing dictionaries instead of replacing them, so references obtained through
    /// PromoOfItems or ItemOfPromos stay valid. The lists are copied again, so the same snapshot
    /// can be restored more than once.
    /// </summary>
    private void RestoreStateSnapshot(StateSnapshot snapshot)
    {
        _state.ProductPromoMaps.Clear();
        foreach (var entry in snapshot.ProductPromoMaps)
        {
            _state.ProductPromoMaps[entry.Key] = entry.Value.ToList();
        }

        _state.PromoItemMaps.Clear();
        foreach (var entry in snapshot.PromoItemMaps)
        {
            _state.PromoItemMaps[entry.Key] = entry.Value.ToList();
        }

        _state.ItemAppliedAmount.Clear();
        foreach (var kv in snapshot.ItemAppliedAmount)
        {
            _state.ItemAppliedAmount[kv.Key] = kv.Value;
        }

        _state.ItemAppliedNum.Clear();
        foreach (var kv in snapshot.ItemAppliedNum)
        {
            _state.ItemAppliedNum[kv.Key] = kv.Value;
        }
    }

    /// <summary>
    /// 撤销优惠影响
    /// </summary>
    /// <param name="rule"></param>
    private void Revert(PromoBaseVModel rule)
    {
        // Subtracts each item's amount and quantity from the running per-item totals, and drops a
        // total once it reaches zero or less. For example, an applied amount of 8 minus 5 keeps 3,
        // while 5 minus 5 removes the entry.
        if (_state.PromoItemMaps.TryGetValue(rule, out var appliedItems))
        {
            foreach (var item in appliedItems)
            {
                if (item != null)
                {
                    if (_state.ItemAppliedAmount.TryGetValue(item.Id, out var applied))
                    {
                        var next = applied - item.PromoAmount;
                        if (next <= 0m)
                        {
                            _state.ItemAppliedAmount.Remove(item.Id);
                        }
                        else
                        {
                            _state.ItemAppliedAmount[item.Id] = next;
                        }
                    }

                    // 恢复分摊数量
                    if (item.Num > 0m && _state.ItemAppliedNum.TryGetValue(item.Id, out var appliedNum))
                    {
                        var nextNum = appliedNum - item.Num;
                        if (nextNum <= 0m)
                        {
                            _state.ItemAppliedNum.Remove(item.Id);
                        }
                        else
                        {
                            _state.ItemAppliedNum[item.Id] = nextNum;
                        }
                    }
                }
            }
            _state.PromoItemMaps.Remove(rule);
        }

        // Empty entries are collected first and removed after the loop, so the dictionary is not
        // changed while it is being enumerated.
        var emptyItemIds = new List<long>();
        foreach (var (itemId, itemPromos) in _state.ProductPromoMaps)
        {
            itemPromos.RemoveAll(m => m == rule);
            if (itemPromos.Count == 0)
            {
                emptyItemIds.Add(itemId);
            }
        }

        foreach (var itemId in emptyItemIds)
        {
            _state.ProductPromoMaps.Remove(itemId);
        }
    }

    /// <summary>
    /// 测试是否可享受指定优惠
    /// </summary>
    /// <param name="promo"></param>
    /// <returns></returns>
    internal bool Test(PromoBaseVModel promo, out string failReason)
    {
        // Unlike ApplyPromotions, this runs the mutex check for every promo type, including pay
        // coupons.
        var conflictingRules = PromoOfItems.Keys.ToList();
        if (promo.ExistMutexRule(conflictingRules, out var conflictRule))
        {
            failReason = $"与[{conflictRule.Name}]不能同享";
            // For customer coupon pay models, the failure is also recorded on the model itself.
            if (promo is BaseCustomerCouponPayVModel com)
            {
                com.SetDeductionCouponPayErr(failReason);
            }
            return false;
        }

        if (promo.PType == OrderPromoType.Coupon)
        {
            var scorePays = ConsumptionPays.Where(p => p.Pay.PaymentPatternType == PaymentPatternType.MemberScorePay);
            if (scorePays.Any())
            {
                foreach (var item in scorePays)
                {
                    if (!item.Pay.PaymentPatternExtraVm.ScorePayIsCouponShare)
                    {
                        failReason = "与[积分抵扣]不能同享";
                        return false;
                    }
                }
            }
        }

        // Reverting first lets CanApply judge the promo as if it were not yet applied. The finally
        // block restores the state even if CanApply throws.
        var snapshot = CaptureStateSnapshot();
        try
        {
            Revert(promo);
            bool result = promo.CanApply(_context, _state);
            failReason = promo.NotUseReason;
            // The reason is cleared rather than restored to its earlier value, so a test leaves no
            // reason on the promo.
            promo.NotUseReason = string.Empty;
            if (!result && string.IsNullOrWhiteSpace(failReason))
            {
                failReason = "不满足使用条件";
            }
            return result;
        }
        finally
        {
            RestoreStateSnapshot(snapshot);
        }
    }

    /// <summary>
    /// Holds copies of the four PromoState collections that Apply and Revert change; rule fields
    /// such as NotUseReason are not captured.
    /// </summary>
    private sealed record StateSnapshot(
        Dictionary<long, List<PromoBaseVModel>> ProductPromoMaps,
        Dictionary<PromoBaseVModel, List<ItemPromoVModel>> PromoItemMaps,
        Dictionary<long, decimal> ItemAppliedAmount,
        Dictionary<long, decimal> ItemAppliedNum);
}
