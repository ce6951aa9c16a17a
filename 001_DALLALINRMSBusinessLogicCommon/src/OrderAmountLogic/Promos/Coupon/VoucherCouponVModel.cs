/*
 * Decides whether a voucher coupon can be used on an order and, if so, spreads its discount over
 * the order's dishes and service fees. CanApplyByScope checks holiday, time window, channel, store
 * and payment rules, and stores the outcome in CheckScopeIsOk. The per-item CanApply and Apply
 * both read that flag, so the scope check has to run first. CanApplyByItems enforces the
 * usage-count limits and picks the in-scope dishes and coupon-eligible fees that no conflicting
 * promo has hit. It then sums their remaining amounts and works out the discount for the
 * preferential type. Apply caps that discount, splits it by ratio, places the rounding remainder
 * and records the result in the shared PromoState maps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Coupon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Coupon;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Enums.MemberActivity;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;

// ReSharper disable once CheckNamespace
namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon;

public class VoucherCouponVModel:ConsumeCouponVModel<CouponVoucherScopeRuleConfig,CouponVoucherPreferentialRuleConfig>
{
    /// <summary>
    /// 卡券与会员优惠的叠加关系
    /// </summary>
    public override PromoRelationType MemberPromoRelationType
    {
        // A missing rule falls back to Share, which maps to Shared, as does any enum value not
        // listed. Superposition maps to Stackable and NoShare maps to Mutex.
        get
        {
            return (PromoRuleVm?.MemberActivityShareType ?? ShareExcludeType.Share) switch
            {
                ShareExcludeType.Superposition => PromoRelationType.Stackable,
                ShareExcludeType.NoShare => PromoRelationType.Mutex,
                ShareExcludeType.Share => PromoRelationType.Shared,
                _ => PromoRelationType.Shared
            };
        }
    }

    /// <summary>
    /// 卡券与其它优惠的叠加关系
    /// </summary>
    public override PromoRelationType ActivityPromoRelationType
    {
        // Uses the same mapping as the member relation, but reads ActivityShareType, which governs
        // stacking with promos other than member promos.
        get
        {
            return (PromoRuleVm?.ActivityShareType ?? ShareExcludeType.Share) switch
            {
                ShareExcludeType.Superposition => PromoRelationType.Stackable,
                ShareExcludeType.NoShare => PromoRelationType.Mutex,
                ShareExcludeType.Share => PromoRelationType.Shared,
                _ => PromoRelationType.Shared
            };
        }
    }
    
    /// <summary>
    /// 优惠计算优先级，所有优惠必须填写
    /// </summary>
    public override int DefaultPriority => 11;
    
    /// <summary>
    /// 优惠子类判断是否可用于订单项
    /// </summary>
    /// <param name="order">订单信息</param>
    /// <param name="item">订单项</param>
    /// <returns></returns>
    public override bool CanApply(OrderData order, IOrderItem item)
    {
        //价格明细左边的那个过滤无法使用的代金券/菜品券
        if (!CheckScopeIsOk)
        {
            // CheckScopeIsOk is written only by CanApplyByScope, so this result depends on that
            // call having run for the current order.
            return false;
        }

        // Only OrderItemData rows can qualify; any other IOrderItem falls through to the final
        // false.
        if (item is OrderItemData productItem)
        {
            //如果是优惠改价菜品，不处理，因为优惠改价的菜品已经是按照适用菜品计算出来的了,且主品肯定是第一个，主品判断了肯定不会有关系
            if (productItem.PackageFlag == OrderDishPackageFlag.Child ||
                productItem.ItemType == OrderDishItemType.Cooking)
            {
                // Package children and cooking rows pass without their own scope check.
                return true;
            }
            var scopeDishs = DishConfigs;
            if (ScopeConfig.IsAllDish)
            {
                // `?.Contains(...) == false` is true only when a channel list exists and lacks the
                // order's channel; a null list allows every channel.
                if (ScopeConfig.CouponChannels?.Contains(order.ChannelType) == false)
                {
                    NotUseReason = "当前渠道不可用";
                    return false;
                }
                // Because && binds tighter than ||, a row is excluded when its type id matches an
                // ExcludeDishType entry, or when both its dish id and spec match an ExcludeDish
                // entry. The spec is compared only for ExcludeDish entries.
                var excludeDish =
                    scopeDishs.Any(scope => scope.Type == DishDataType.ExcludeDishType && scope.ItemId == productItem.ItemTypeId
                                                                                       || scope.Type ==
                                                                                       DishDataType.ExcludeDish &&
                                                                                       scope.ItemId == productItem.ItemId
                                                                                       && scope.SpecId ==
                                                                                       productItem.SpecId);
                if (excludeDish)
                {
                    NotUseReason = "没有适用菜品";
                    return false;
                }
            }
            else
            {
                // A row qualifies by type id through a DishType entry, or by dish id and spec
                // through a Dish entry. For example, an entry for dish 5 spec 2 matches item 5/2
                // but not item 5/3.
                var includeDish =
                    scopeDishs.Any(scope => scope.Type == DishDataType.DishType && scope.ItemId == productItem.ItemTypeId
                                            || scope.Type == DishDataType.Dish && scope.ItemId == productItem.ItemId
                                            && scope.SpecId == productItem.SpecId);
                if (includeDish == false)
                {
                    NotUseReason = "没有适用菜品";
                    return false;
                }
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// 根据订单信息进行该优惠规则范围判断
    /// </summary>
    /// <param name="order">订单信息</param>
    /// <param name="cardInfo"></param>
    /// <param name="memberPayStatus"></param>
    /// <param name="holidays"></param>
    /// <returns></returns>
    public override bool CanApplyByScope(OrderData order, MemberPayStatus memberPayStatus, CardVModel cardInfo,
        List<DateTime> holidays)
    {
        // Each call re-evaluates the scope and overwrites the cached flag that the per-item
        // CanApply and Apply read later.
        CheckScopeIsOk = CheckSelfGroupScope(order, memberPayStatus, cardInfo, holidays);
        return CheckScopeIsOk;
    }
    
    /// <summary>
    /// 自身优惠组的范围
    /// </summary>
    /// <returns></returns>
    private bool CheckSelfGroupScope(OrderData order, MemberPayStatus memberPayStatus, CardVModel cardInfo, List<DateTime> holidays)
    {
        var fethchTime = FetchTime;
        // Only the date part is compared, so any time on a listed holiday rejects the coupon when
        // holidays are disabled.
        if (TimeConfig.IsDisableStatutoryHoliday && holidays.Exists(r => r.Date == fethchTime.Date))
        {
            NotUseReason = "不在可用节假日内";
            return false;
        }
        // Runs after the holiday check, so a holiday rejection keeps the holiday reason.
        if (CheckTimeScope(TimeConfig, fethchTime) == false)
        {
            NotUseReason = "不在可用时间范围内";
            return false;
        }

        if (ScopeConfig != null)
        {

            if (ScopeConfig.CouponChannels?.Contains(order.ChannelType) == false)
            {
                NotUseReason = "当前渠道不可用";
                return false;
            }
            // In all-shop mode a store is allowed unless ExcludeOrgIds lists it, and a null
            // exclude list excludes nothing. Otherwise the store must appear in OrgIds, and a null
            // OrgIds rejects every store.
            if (ScopeConfig.IsAllShop)
            {
                if (ScopeConfig.ExcludeOrgIds?.Contains(order.OrgId) ?? false)
                {
                    NotUseReason = "当前门店不可用";
                    return false;
                }
            }
            else if (!(ScopeConfig.OrgIds?.Contains(order.OrgId) ?? false))
            {
                NotUseReason = "当前门店不可用";
                return false;
            }
        }
        else
        {
            // A missing scope config rejects the coupon without setting NotUseReason.
            return false;
        }

        if (PromoRuleVm != null)
        {
            // SelfPay accepts any pay status other than None. OnlyOrderPay accepts only All. Other
            // limit types, and a null rule, pass this step.
            if (PromoRuleVm.PaymentLimitType == PaymentLimitType.SelfPay)
            {
                if (memberPayStatus is MemberPayStatus.None)
                {
                    NotUseReason = "含储值支付才能使用";
                    return false;
                }
            }
            else if (PromoRuleVm.PaymentLimitType == PaymentLimitType.OnlyOrderPay
                     && memberPayStatus != MemberPayStatus.All)
            {
                NotUseReason = "仅储值支付才能使用";
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 实际计算优惠金额
    /// 现在优惠会再次矫正，此处应计算出最大优惠金额，菜品生产项及分项菜品，小料有适用就计算优惠
    /// </summary>
    /// <param name="context"></param>
    /// <param name="state"></param>
    internal override void Apply(PromoContext context, PromoState state)
    {
        // This is the same cached scope gate used by the per-item CanApply.
        if (!CheckScopeIsOk)
        {
            return;
        }

        var items = context.OrderItems;
        var fees = context.FeeItems;
        // ProductPromoMaps maps an item or fee id to the promos already hitting it.
        // CanApplyByItems reads this map for mutex checks, and the end of this method adds this
        // promo to it.
        var itemOriginDict = state.ProductPromoMaps;
        // PromoItemMaps maps each promo to its per-line discounts. Its keys also feed the
        // per-group usage count.
        var result = state.PromoItemMaps;
        var promoItems = state.ItemAppliedAmount;
        // The live item and fee lists are passed here, unlike the context overload of CanApply,
        // which passes deep copies.
        if (!CanApplyByItems(items, fees, itemOriginDict, result, promoItems, out var promoAmount, out var canApplyAmount, out var applyDishes, out var applyFees))
        {
            return;
        }

        //最大优惠额
        if (promoAmount > 0)
        {
            // Caps the discount at the remaining applicable amount. AmountSatisfy and OrderSatisfy
            // return the face value uncapped.
            if (promoAmount > canApplyAmount)
            {
                promoAmount = canApplyAmount;
            }

            if (!result.ContainsKey(this))
            {
                result[this] = [];
            }

            var mainAmount = promoAmount;
            List<ItemPromoVModel> promoItemList = [];
            // canApplyAmount is positive here, because CanApplyByItems returns false when it is
            // zero or less. For example, a discount of 20 on 100 applicable gives a payratio of
            // 0.2.
            var payratio = promoAmount / canApplyAmount;
            //计算服务费优惠明细
            if (applyFees != null && applyFees.Count > 0)
            {
                foreach (var fee in applyFees)
                {
                    // A fee line's discount is its remaining amount times the ratio, rounded to 2
                    // places. For example, a fee of 15 with 3 already discounted gives 12 × 0.2 =
                    // 2.40.
                    ItemPromoVModel data = new()
                    {
                        ItemAmount = fee.OriginAmount - promoItems.GetValueOrDefault(fee.Id),
                        Id = fee.Id,
                        ItemId = 0,
                        ItemType = OrderDishItemType.None,
                        Num = 1,
                        Name = fee.FeeTypeName,
                        PromoAmount = Math.Round((fee.OriginAmount - promoItems.GetValueOrDefault(fee.Id)) * payratio, 2),
                        ItemProperty = OrderDishProperty.None,
                    };
                    mainAmount -= data.PromoAmount;
                    promoItemList.Add(data);
                }
            }
            foreach (var dish in applyDishes)
            {
                // The ratio is passed as 10 - payratio × 10, so a ratio of 0.2 becomes 8.
                var b = ItemCalcPromoValue(dish, promoItems, 10 - (payratio * 10),0, false);
                promoItemList.AddRange(b);
                // Lines marked PackageDishMain do not count against the running total; only the
                // other lines reduce mainAmount.
                var bx = b.Where(x => x.ItemProperty != OrderDishProperty.PackageDishMain).Sum(x => x.PromoAmount);
                mainAmount -= bx;
            }

            // What is left in mainAmount is rounding residue. It is first pushed onto dishes by
            // ref, with the flag set when there are no fees.
            if (mainAmount != 0)
            {
                ShareItemsLeftAmount(applyDishes, promoItems, ref mainAmount, promoItemList, applyFees?.Count == 0);
            }

            // Any residue the dishes could not absorb is then pushed onto the service fees.
            if (mainAmount!=0 && applyFees?.Count > 0)
            {
                ShareItemsLeftAmount(applyFees!, promoItems, ref mainAmount, promoItemList, true);
            }

            NotShareDirectlyToItem(items, promoAmount,promoItemList,promoItems, 0);

            result[this].AddRange(promoItemList);
            // Registers this promo against every id it discounted, so the mutex checks of promos
            // applied later see it. An id that appears on several lines gets this promo added once
            // per line.
            foreach (var item in promoItemList)
            {
                var se = itemOriginDict.GetValueOrDefault(item.Id);
                if (se == null)
                {
                    se = [];
                    itemOriginDict[item.Id] = se;
                }
                se.Add(this);
            }
        }
    }
    
    /// <summary>
    /// 校验当前优惠项是否满足优惠条件
    /// </summary>
    /// <param name="items"></param>
    /// <param name="promoItemMaps"></param>
    /// <param name="result"></param>
    /// <param name="originPromoAmount"></param>
    /// <param name="promoAmount"></param>
    /// <param name="applyItems"></param>
    /// <param name="fees"></param>
    /// <returns></returns>
    private bool CanApplyByItems(List<OrderItemData> items, List<OrderFeeData> fees,
        Dictionary<long, List<PromoBaseVModel>> promoItemMaps,
        Dictionary<PromoBaseVModel, List<ItemPromoVModel>> result,
        Dictionary<long, decimal> promoItems,
        out decimal promoAmount, out decimal originPromoAmount, out List<OrderItemData> applyItems,
         out List<OrderFeeData> applicableFees)
    {
        // The outputs are set up front, so every false return leaves zero amounts and empty lists.
        originPromoAmount = default;
        promoAmount = default;
        applyItems = [];
        applicableFees = [];

        // num counts coupons of the same group already applied to this order. Today's prior uses
        // are added to it for the daily limit, and it feeds the AmountSatisfy threshold below.
        var num = result.Keys.Where(x => x is BaseCouponVModel c && c.GroupId == this.GroupId).Count();
        // The daily limit counts today's earlier uses plus this order's uses. With a limit of 2,
        // one earlier use and one use in this order, the coupon is rejected.
        if (PromoRuleVm.IsDayLimitMaxNum && DayUseCount + num >= PromoRuleVm.DayLimitMaxNum)
        {
            NotUseReason = "已超过每天每人使用张数限制";
            return false;
        }

        // The per-order limit uses only the count within this order.
        if (PromoRuleVm.IsOrderLimitMaxNum)
        {
            if (num >= PromoRuleVm.OrderLimitMaxNum)
            {
                NotUseReason = "已超过每单使用张数限制";
                return false;
            }
        }

        var unExcludeItems = Array.Empty<OrderItemData>().AsEnumerable();
        var scopeDishs = DishConfigs;
       
        List<OrderFeeData> applyFees;
        // Candidates are top-level dish rows, excluding package children and non-dish rows. Dish
        // keys join id and spec as "id_spec", for example "5_2".
        if (ScopeConfig.IsAllDish)
        {
            //除外菜品不为空时，只排除菜品和菜品分类
            var excludeDishIds = scopeDishs.Where(x => x.Type == DishDataType.ExcludeDish)
                .Select(x => x.ItemId.ToString() + "_" + x.SpecId).ToHashSet();
            var excludeTypeIds = scopeDishs.Where(x => x.Type == DishDataType.ExcludeDishType)
                .Select(x => x.ItemId)
                .ToList();
            unExcludeItems = items.Where(x => x.ItemType == OrderDishItemType.Dish
                                              && x.PackageFlag != OrderDishPackageFlag.Child)
                .Where(x => !excludeDishIds.Contains(x.ItemId.ToString() + "_" + x.SpecId) &&
                            !excludeTypeIds.Contains(x.ItemTypeId));
        }
        else
        {
            var includeDishIds = scopeDishs.Where(x => x.Type == DishDataType.Dish)
                .Select(x => x.ItemId.ToString() + "_" + x.SpecId)
                .ToHashSet();
            var includeTypeIds = scopeDishs.Where(x => x.Type == DishDataType.DishType).Select(x => x.ItemId)
                .ToList();
            unExcludeItems = items.Where(x => x.ItemType == OrderDishItemType.Dish
                                              && x.PackageFlag != OrderDishPackageFlag.Child)
                .Where(x => includeDishIds.Contains(x.ItemId.ToString() + "_" + x.SpecId) ||
                            includeTypeIds.Contains(x.ItemTypeId));
        }
        // A service fee qualifies only when its plan sets AllowUseCoupon to 1. A null fee list
        // yields no fees.
        applyFees = fees?.Where(x=>x.FeeType == OrderFeeType.ServiceFee && x.FeeRuleVm.ServiceFeePlan.AllowUseCoupon==1).ToList() ?? new List<OrderFeeData>();

        if (!unExcludeItems.Any() && applyFees.Count == 0)
        {
            NotUseReason = "没有适用菜品";
            return false;
        }

        List<OrderItemData> nonMutexItems = [];
        List<OrderFeeData> nonMutexFees = [];
        foreach (var pair in unExcludeItems)
        {
            // A candidate is dropped when its existing promos fail CanApplyRule, and pass names
            // the promo that conflicts. NotUseReason keeps the last such conflict.
            if (promoItemMaps.TryGetValue(pair.Id,out var promos)&& !CanApplyRule(promos,out var pass))
            {
                NotUseReason = $"适用菜品已命中与当前优惠互斥的优惠:[{pass.Name}]";
            }
            else
            {
                nonMutexItems.Add(pair);
            }

            
        }
        // Fees get the same mutex filtering as dishes.
        foreach (var pair in applyFees)
        {
            if (promoItemMaps.TryGetValue(pair.Id, out var promos) && !CanApplyRule(promos, out var pass))
            {
                NotUseReason = $"适用服务费已命中与当前优惠互斥的优惠:[{pass.Name}]";
            }
            else
            {
                nonMutexFees.Add(pair);
            }

        }
        if (nonMutexItems.Count == 0 && nonMutexFees.Count==0)
        {
            // A conflict message set above takes precedence over the generic reason.
            if (string.IsNullOrWhiteSpace(NotUseReason))
            {
                NotUseReason = "没有适用菜品";
            }
            return false;
        }

        // The rule decides whether feeding rows count toward the applicable amount.
        if (!PromoRuleVm.IsHaveFeedingDish)
        {
            foreach (var pair in nonMutexItems)
            {
                List<OrderItemData> itemAllSubItems = [];
                // Package main rows are dropped and their sub-items are kept, so the amount is
                // counted once at the child level; feeding rows are left out.
                OrderModel.GetItemAllSubItems(itemAllSubItems, pair, false, false);
                applyItems.AddRange(itemAllSubItems.Where(x => x.PackageFlag != OrderDishPackageFlag.Main && x.ItemType != OrderDishItemType.Feeding));
            }
        }
        else
        {
            foreach (var pair in nonMutexItems)
            {
                List<OrderItemData> itemAllSubItems = [];
                OrderModel.GetItemAllSubItems(itemAllSubItems, pair, false, false);
                applyItems.AddRange(itemAllSubItems.Where(x => x.PackageFlag != OrderDishPackageFlag.Main));
            }
        }
        
        applicableFees = nonMutexFees;

        // The applicable amount is each row's amount left after earlier promos. For example, an
        // item of 50 with 10 already discounted plus a fee of 20 gives 60.
        originPromoAmount += applyItems.Sum(x =>
            x.ItemOriginAmount - promoItems.GetValueOrDefault(x.Id));
        
        originPromoAmount += nonMutexFees.Sum(x =>x.OriginAmount - promoItems.GetValueOrDefault(x.Id));
        
        if (originPromoAmount <= 0)
        {
            NotUseReason = "未达到使用门槛";
            return false;
        }

        if (PromoRuleVm.PreferentialType == CouponPreferentialType.AmountSatisfy)
        {
            // This rejects a misconfigured rule whose threshold does not exceed the amount it
            // takes off.
            if (PromoRuleVm.SatisfyAmount <= PromoRuleVm.PreferentialAmount)
            {
                NotUseReason = "票券设置参数错误，每满减必大于优惠金额";
                return false;
            }
            var canPromoAmount = originPromoAmount;

            //已落单须满足本单金额  ， （含单张券在本次订单中用了几次）
            var applyedAmount = PromoRuleVm.SatisfyAmount * num;
            var oneAmount = PromoRuleVm.PreferentialAmount;
            if (canPromoAmount - applyedAmount >= PromoRuleVm.SatisfyAmount)
            {
                promoAmount = oneAmount;
            }
            if (promoAmount == 0)
            {
                NotUseReason = "未满足门槛条件";
                return false;
            }
        }
        else if (PromoRuleVm.PreferentialType == CouponPreferentialType.OrderSatisfy)
        {
            var satisfyAmount = PromoRuleVm.SatisfyAmount; 
            var oneAmount = PromoRuleVm.PreferentialAmount; 
            // A single threshold is compared with the whole applicable amount, and the face value
            // is granted once it is reached.
            if (originPromoAmount >= satisfyAmount)
            {
                promoAmount = oneAmount;
            }
            else
            {
                NotUseReason = "未达到使用门槛";
                return false;
            }
        }
        else if (PromoRuleVm.PreferentialType == CouponPreferentialType.NoThreshold)
        {
            var oneAmount =  PromoRuleVm.PreferentialAmount ;
            if (originPromoAmount > 0)
            {
                // The face value is capped by the applicable amount. For example, a face value of
                // 30 on 20 applicable gives 20.
                promoAmount = Math.Min(originPromoAmount, oneAmount);
            }
        }

        // This catches unknown preferential types and zero or negative face values.
        if (promoAmount <= 0)
        {
            NotUseReason = "未满足使用条件";
            return false;
        }

        // The reason is cleared on success so that an earlier mutex message does not linger.
        NotUseReason = string.Empty;
        return true;
    }

    /// <summary>
    /// 这是一个新的接口方法，一步计算，两个接口方法都验证一般更靠谱一些
    /// 优惠子类0-1判断当前订单和状态是否满足优惠计算条件
    /// 主优惠条件只判断范围和优惠限制
    /// 判断之外还不能影响到其余按钮可选性
    /// 其它选项判断交由前端按照命中优惠的规则处理
    /// 1先假定优惠范围为订单所有项目
    /// 2全量项目按照订单顺序排列
    /// 3针对优惠存储适用金额
    /// 4判断额外优惠门槛，记录包含生产项和小料是否有优惠项
    /// 5优惠金额返回最大值
    /// </summary>
    /// <param name="context">上下文</param>
    /// <param name="state">优惠状态</param>
    /// <returns></returns>
    public override bool CanApply(PromoContext context, PromoState state)
    {
        var order = context.Order;
        var items = context.OrderItems;
        var fees = context.FeeItems;
        var itemOriginDict = state.ProductPromoMaps;
        var result = state.PromoItemMaps;
        var card = context.CardInfo;
        var memberPayStatus = context.MemberPayStatus;
        var holidays = context.Holidays;
        // This call also refreshes CheckScopeIsOk, which Apply later relies on.
        if (!CanApplyByScope(order, memberPayStatus, card, holidays))
        {
            return false;
        }
        
        var promoItems = state.ItemAppliedAmount;
        
        // Items and fees are deep-copied, while the state maps are passed as they are. The
        // computed amounts are discarded, so only the pass/fail outcome and NotUseReason matter.
        if (!CanApplyByItems(ObjectCopyUtil.DeepCloneByEmit(items.ToList())!, ObjectCopyUtil.DeepCloneByEmit(fees.ToList())!,
                itemOriginDict, result,
                promoItems,
                out var promoAmount, out var originPromoAmount, out var applyItems, out var applyFees))
        {
            return false;
        }

        return true;
    }
}
