/*
 * Builds, configures and recalculates a consumption that can span several orders (a group order),
 * with dishes, fees, pays, promos and deposits. The factories construct the object and call
 * InitConsumptionData, which fills the consumption's table, floor, people and main-order fields
 * from its orders. SelectedOrder and the two setters pick which order receives newly ordered
 * dishes. SetGroupSaveOrderDishRange copies or removes shopping-cart lines across orders.
 * SetPromoActivity and ResetCoupons store promo data, choose the priority rule list and call
 * DealPromoMutexRules. Most of these entry points end in CalcConsumptionAmount, which resets item
 * promos, reruns promo calculation, then order totals, auto round-off and the consumption summary.
 */
using MessagePack;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionRule;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.DeductionCoupon;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon;
using DALLALIN.RMS.BusinessLogicCommon.Utils;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

/// <summary>
///     合单金额计算: 代码逻辑参照原来的 KOrderV2CalcHelper
/// </summary>
public partial class ConsumptionLogic
{
    /// <summary>
    /// 会员优惠券的互斥规则处理
    /// 当有外部规则（UI设置优先级 或 item规则）时重新处理互斥，无外部规则时保留默认实现
    /// </summary>
    private void DealMemberCoupon(List<PromoBaseVModel> by)
    {
        // Without an external rule the coupons keep their own default priority function and their
        // current PromoGroupId, because nothing below runs.
        if (!_hasExternalPriorityRule || promoPriorityRule == null || promoPriorityRule.Count == 0)
        {
            return;
        }

        // ToDictionary throws if two rules share a DiscountType, so the chosen rule list must hold
        // each type once.
        var priorityMap = promoPriorityRule.ToDictionary(p => p.DiscountType, p => p.Priority);
        var groupMap = promoPriorityRule.ToDictionary(p => p.DiscountType, p => p.GroupId);

        foreach (var memberCoupon in by)
        {
            // Coupons are matched to rules by the discount type at config level, not by coupon id.
            var promoType = GetPromoDiscountTypeForConfigLevel(memberCoupon);
            // 0 表示未配置（不调用 func，保留 PromoBaseVModel 默认实现）
            int order = priorityMap.GetValueOrDefault(promoType, 0);
            // A rule priority of 3 makes the coupon's priority function return 3 whatever it is
            // passed. A missing type or a priority of 0 leaves the existing function in place.
            if (order > 0)
            {
                memberCoupon.GetPormoPriorityFunc = _ => order;
            }
            // Unlike the priority, the group id is always overwritten, so a coupon whose type has
            // no rule drops to group 0.
            memberCoupon.PromoGroupId = groupMap.GetValueOrDefault(promoType, 0);
        }
    }

    #region 工厂

    /// <summary>
    /// Builds a single-order consumption from one dish line's ids. Pays, promos, deposits and fees
    /// start empty, and it then takes the same factory path as the full overload.
    /// </summary>
    public static ConsumptionLogic CreateConsumptionLogic(OrderItemData dishItem)
    {
        var consumption = new ConsumptionData
        {
            Id = dishItem.ConsumptionId,
            ShopCode = dishItem.ShopCode,
            ShopName = dishItem.ShopName,
            OrgId = dishItem.OrgId,
            BrandId = dishItem.BrandId,
            BusinessDate = dishItem.BusinessDate
        };

        List<ConsumptionPayVModel> pays = [];
        List<ConsumptionPromoData> consumptionPromos = [];
        List<ConsumptionDepositData> consumptionDeposit = [];
        List<OrderModel> orders =
        [
            new OrderModel(new OrderData
            {
                Id = dishItem.OrderId,
                TableId = dishItem.TableId,
                ShopCode = dishItem.ShopCode,
                ShopName = dishItem.ShopName,
                OrgId = dishItem.OrgId,
                BrandId = dishItem.BrandId,
                BusinessDate = dishItem.BusinessDate
            }, new List<OrderFeeData>(), null)
        ];

        return CreateConsumptionLogic(consumption, pays, consumptionPromos, consumptionDeposit, orders);
    }

    /// <summary>
    ///     工厂创建
    /// </summary>
    public static ConsumptionLogic CreateConsumptionLogic(ConsumptionData consumption, List<ConsumptionPayVModel> pays,
        List<ConsumptionPromoData> consumptionPromos,
        List<ConsumptionDepositData> consumptionDeposit, List<OrderModel> orders)
    {
        // InitConsumptionData must run after construction because it reads Orders. With an empty
        // order list the main order is null and that call throws.
        var consumptionLogic =
            new ConsumptionLogic(consumption, pays, consumptionPromos, consumptionDeposit, orders);
        consumptionLogic.InitConsumptionData();
        return consumptionLogic;
    }

    #endregion

    #region [合单操作]

    /// <summary>
    ///     选取合单 或 单单点菜计算的 主订单对象。
    /// </summary>
    [IgnoreMember]
    public OrderModel SelectedOrder
    {
        // The setters below store 0 when no order matches. 0 passes the >= 0 check but matches no
        // order unless one has id 0, so the getter then falls back to MainOrder.
        get
        {
            OrderModel order = null;
            if (selectedOrderId >= 0)
            {
                order = Orders.FirstOrDefault(x => x.Order.Id == selectedOrderId);
            }

            if (order == null)
            {
                order = MainOrder;
            }

            return order;
        }
    }

    /// <summary>
    ///     设置合单点菜操作的 订单
    /// </summary>
    public void SetSelectedOrderByTableId(long tableId)
    {
        // Outside a group order the stored selection is left as it was.
        if (IsGroupOrder) //合单是预点菜中只能选取一个桌台的时候
        {
            // An unknown table id stores 0, which makes SelectedOrder fall back to the main order.
            selectedOrderId = Orders.FirstOrDefault(p => p.Order.TableId == tableId)?.Order.Id ?? 0;
        }
    }

    /// <summary>
    ///     设置合单点菜操作的 订单
    /// </summary>
    public void SetSelectedOrderByOrderId(long orderId)
    {
        if (IsGroupOrder) //合单是预点菜中只能选取一个桌台的时候
        {
            selectedOrderId = Orders.FirstOrDefault(p => p.Order.Id == orderId)?.Order.Id ?? 0;
        }
    }

    /// <summary>
    ///     购物车批量保存菜的桌台名称（合单的时候有意义, 为了向下兼容，菜可能只保存到A或B桌台）
    /// </summary>
    [IgnoreMember]
    public string GroupShopCartSaveDishTables =>
        GroupOrderedIds is null or { Count: 0 } ? "全部桌台" : string.Join(",", Orders.Where(p => GroupOrderedIds.Contains(p.Order.Id)).Select(p => p.Order.DisplayTableName));

    /// <summary>
    ///     购物车设置批量保存范围
    /// </summary>
    public void SetGroupSaveOrderDishRange(List<long> orderIds)
    {
        // Only a group order has a save range. Single orders are left untouched and not
        // recalculated.
        if (!IsGroupOrder)
        {
            return;
        }

        //移除订单明细时，记录需要移除的菜品。
        var removeDishes = new List<OrderItemData>();
        // The cart lines of the first order that has any serve as the template set. Later orders
        // are not scanned once one is found.
        foreach (var order in Orders)
        {
            removeDishes = order.OrderItems.Where(a => a.IsShopCart).ToList();
            if (removeDishes.Count > 0)
            {
                break;
            }
        }

        // Snapshot of the old range, taken before it is replaced, so an unchanged range can skip
        // all copying and recalculation.
        var oldOrderIds = ObjectCopyUtil.DeepCloneByEmit(GroupOrderedIds);

        if (orderIds != null && orderIds.Count > 0)
        {
            var filteredOrders = Orders.Where(p => orderIds.Contains(p.Order.Id));
            // Choosing every order is stored as null, which means all tables. Ids that match no
            // order are dropped. With orders 1, 2, 3: [1,2,3] gives null, while [1,9] gives [1].
            if (filteredOrders.Count() == Orders.Count)
            {
                GroupOrderedIds = null;
            }
            else
            {
                GroupOrderedIds = filteredOrders.Select(p => p.Order.Id).ToList();
            }
        }
        else
        {
            GroupOrderedIds = null;
        }

        // Null and an empty list both count as the empty set, so moving from null to null, or from
        // null to all orders, returns early with no recalculation.
        var newOrderIds = new HashSet<long>(oldOrderIds ?? []);
        if (newOrderIds.SetEquals(GroupOrderedIds ?? []))
        {
            return;
        }

        // With no cart lines anywhere only the range changes, and nothing is copied or removed.
        if (removeDishes.Count > 0)
        {
            var removeKeys = removeDishes.Select(a => a.GroupUniFlag);
            var groupOrderIds = GroupOrderedIds;
            foreach (var item in Orders)
            {
                // Orders outside the new range lose their cart copies by GroupUniFlag. When the
                // range is null, every order falls through to the copy step below.
                if (groupOrderIds != null && !groupOrderIds.Contains(item.Order.Id))
                {
                    item.OrderItems.RemoveAll(q => q.IsShopCart && removeKeys.Contains(q.GroupUniFlag));
                    continue;
                }

                // CopyShopCartItems skips cart items an order already holds with the same
                // GroupUniFlag, so orders that were already in range get no duplicates.
                var itemsNew = CopyShopCartItems(removeDishes, item, IsGroupOrder);
                if (itemsNew.Count > 0)
                {
                    // Copies go to the front of the order's item list.
                    item.OrderItems.InsertRange(0, itemsNew);
                }
            }
        }

        // Recalculates after lines have moved, so order and consumption totals follow the new
        // range.
        CalcConsumptionAmount();
    }

    /// <summary>
    ///     组装需要下到单上的餐菜数据
    /// </summary>
    public static List<OrderItemData> CopyShopCartItems(List<OrderItemData> orderItems, OrderModel order,
        bool isGroupOrder)
    {
        var targetItems = new List<OrderItemData>();
        // The template lines are deep-cloned so the source order's items stay unchanged.
        // SetNewItemId runs on the clones before they are retargeted.
        var newItems = ObjectCopyUtil.DeepCloneByEmit(orderItems);
        SetNewItemId(newItems);
        foreach (var item in newItems)
        {
            // Child collections (package, feed, cook, box and similar) are emptied, so only the
            // top-level lines are copied into the target order.
            item.PackageChildItems?.Clear();
            item.FeedItems?.Clear();
            item.CookItems?.Clear();
            item.BoxItems?.Clear();
            item.CohereChildItems?.Clear();
            item.MutilChildItems?.Clear();
        }

        foreach (var item in newItems)
        {
            // A cart copy of the same line (same GroupUniFlag) already in the order is not copied
            // again.
            if (!order.OrderItems.Any(a =>
                    a.IsShopCart && a.GroupUniFlag == item.GroupUniFlag))
            {
                // Each copy is retargeted to the destination order's ids, table, serial number and
                // property, and flagged as a cart line from a group order when isGroupOrder is
                // set.
                item.IsShopCart = true;
                item.OrderId = order.Order.Id;
                item.ConsumptionId = order.Order.ConsumptionId;
                item.TableName = order.Order.DisplayTableName;
                item.TableId = order.Order.TableId;
                item.IsOrderByGroupOrder = isGroupOrder;
                item.ConsumptionSerialNumber = order.Order.ConsumptionSerialNumber;
                // Null extras become empty strings, while existing values are kept.
                item.ThirdDishExtra ??= string.Empty;
                item.BusinessExtra ??= string.Empty;
                item.OrderProperty = (int)order.Order.OrderProperty;
                targetItems.Add(item);
            }
        }

        return targetItems;
    }

    #endregion

    #region 优惠活动计算

    /// <summary>
    ///     设置优惠活动
    /// </summary>
    public void SetPromoActivity(PromoActivityVModel promoActivities,
        Dictionary<long, List<CouponDishMapVModel>> couponDishMaps,
        Dictionary<long, List<DeductionCouponDishVModel>> deductionCouponDishMaps,
        Dictionary<long, List<PromoActivityDetailModel>> promoActivityDetailMaps,
        AutoRoundOffRule autoRoundoffRule)
    {
        // These maps and the round-off rule are only stored here; the promo calculation started at
        // the end of this method reads them.
        this.couponDishMaps = couponDishMaps;
        this.deductionCouponDishMaps = deductionCouponDishMaps;
        this.promoActivityDetailMaps = promoActivityDetailMaps;
        this.autoRoundoffRule = autoRoundoffRule;
        promoPriorityRule = promoActivities.PromoPriorityRule;
        var ruleConfig = orderRuleConfig = promoActivities.OrderRuleConfig;

        // 判断是否有外部优先级规则（UI设置 或 item级别规则）
        _hasExternalPriorityRule = (ruleConfig?.DiscountOrders != null && ruleConfig.DiscountOrders.Count > 0)
            || (promoActivities.PromoPriorityRule != null && promoActivities.PromoPriorityRule.Count > 0);

        // 优先级：DiscountOrders（UI）> PromoPriorityRule > 默认规则
        if (ruleConfig?.DiscountOrders != null && ruleConfig.DiscountOrders.Count > 0)
        {
            // Example: with UI DiscountOrders present they replace PromoPriorityRule even when
            // that list is also filled.
            promoPriorityRule = ruleConfig.DiscountOrders;
        }
        else if (promoPriorityRule == null || promoPriorityRule.Count == 0)
        {
            // With neither list filled, the built-in default rule is used and the run counts as
            // having no external rule.
            promoPriorityRule = DefaultPromoPriorityRule;
            _hasExternalPriorityRule = false;
        }

        totalPromoActivites = promoActivities.PromoActivites;

        // Mutex handling runs only after the priority list and the activity list are both set,
        // since it works from them.
        DealPromoMutexRules();

        // A null holiday list becomes empty, so time-point checks get a list they can enumerate.
        PromoTimePoints = promoActivities.Holidays ?? [];

        CalcConsumptionAmount();
    }

    /// <summary>
    /// 根据 GroupRelationConfig 构建优惠关系解析器，并覆盖各优惠的 PromoGroupId。
    /// 若 GroupRelation 为 null，不注册组策略和组间关系。
    /// </summary>
    private void BuildRelationResolver(DiscountOrderRuleConfig ruleConfig, List<DiscountOrderRuleConfig.DiscountOrderConfig> discountOrders)
    {
        // 清理上一轮残留的优惠关系
        PromoRelationResolver.ClearRegisteredRelations();

        // ── 优惠类型 → 组号/组内策略字典 ──
        var discountTypeToGroup    = new Dictionary<DiscountType, long>();
        // When a DiscountType appears twice in discountOrders, the later entry's group and policy
        // win, because both maps are filled through the indexer.
        var discountTypeToIntraPolicy = new Dictionary<DiscountType, GroupIntraPolicy>();

        if (discountOrders != null)
        {
            foreach (var d in discountOrders)
            {
                discountTypeToGroup[d.DiscountType] = d.GroupId;
                if (d.IntraPolicy.HasValue)
                    discountTypeToIntraPolicy[d.DiscountType] = d.IntraPolicy.Value;
            }
        }

        if (totalPromoActivites != null)
        {
            foreach (var promo in totalPromoActivites)
            {
                var promoCode = GetPromoDiscountTypeForConfigLevel(promo);
                // Activities whose type has no configured group are set to group 0, overwriting
                // any earlier group id.
                promo.PromoGroupId = discountTypeToGroup.GetValueOrDefault(promoCode, 0);
            }
        }

        if (MemberCoupons != null)
        {
            foreach (var coupon in MemberCoupons)
            {
                var code = GetPromoDiscountTypeForConfigLevel(coupon);
                coupon.PromoGroupId = discountTypeToGroup.GetValueOrDefault(code, 0);
            }
        }

        var groupRelation = ruleConfig?.GroupRelation;
        // Group ids above are assigned even when there is no GroupRelation. Only the resolver
        // registrations are skipped.
        if (groupRelation == null) return;

        // ── Groups + 按优惠类型组内策略注册 ─────────────────────────────────────
        if (groupRelation.Groups != null)
        {
            foreach (var g in groupRelation.Groups)
            {
                // Group-level intra policies are registered first, followed by the per-type
                // policies.
                PromoRelationResolver.RegisterGroupPolicy(g.GroupId, g.IntraPolicy);
            }
        }

        foreach (var (discountType, intraPolicy) in discountTypeToIntraPolicy)
        {
            // Type policies are registered only for types mapped to a group above 0. Group 0 gets
            // no policy.
            if (discountTypeToGroup.TryGetValue(discountType, out var gid) && gid > 0)
            {
                PromoRelationResolver.RegisterGroupPolicy(gid, intraPolicy);
            }
        }

        // ── GroupRelations ───────────────────────────────────────────────────
        if (groupRelation.GroupRelations != null)
        foreach (var rule in groupRelation.GroupRelations)
        {
            // Each configured pair of groups is registered with its relation.
            PromoRelationResolver.RegisterInterGroupRelation(rule.GroupIdA, rule.GroupIdB, rule.Relation);
        }

        // ── TypeRelations ────────────────────────────────────────────────────
        if (groupRelation.TypeRelations != null)
        foreach (var rule in groupRelation.TypeRelations)
        {
            // Type-to-type relations are registered by promo code pair, apart from the group
            // relations.
            PromoRelationResolver.RegisterTypeRelation(rule.PromoCodeA, rule.PromoCodeB, rule.Relation);
        }
    }

    public void ResetCoupons(List<PromoBaseVModel> coupons)
    {
        // The new coupon list replaces the old one, then mutex handling and recalculation run on
        // it.
        MemberCoupons = coupons;
        DealPromoMutexRules();
        CalcConsumptionAmount();
    }

    #endregion

    /// <summary>
    ///     初始化 主单
    /// </summary>
    public void InitConsumptionData()
    {
        // Ids are stored comma-joined in order list order. The table, card, name and floor fields
        // below follow the same order, so position n refers to the same order in each.
        Consumption.OrderIds = string.Join(",", Orders.Select(t => t.Order.Id).ToList());
        // The order flagged IsGroupMain == 1 is the main one; without such a flag the first order
        // is used.
        var mainOrder = Orders.FirstOrDefault(x => x.Order.IsGroupMain == 1) ?? Orders.FirstOrDefault();

        Consumption.MainOrderId = mainOrder.Order.Id;
        // People count is the sum over every order in the group.
        Consumption.PeopleNum = Orders.Sum(x => x.Order.PeopleNum);

        Consumption.TableIds = string.Join(",", Orders.Select(t => t.Order.TableId).ToList());
        Consumption.TableCardNos = string.Join(",", Orders.Select(t => t.Order.TableCardNo).ToList());
        Consumption.TableNames = string.Join(",", Orders.Select(t => t.Order.DisplayTableName).ToList());
        Consumption.FloorIds = string.Join(",", Orders.Select(t => t.Order.FloorId).ToList());
        Consumption.FloorNames = string.Join(",", Orders.Select(t => t.Order.FloorName).ToList());
        Consumption.OrderNum = Orders.Count;
        // Type, property, source and snack fields come from the main order only.
        Consumption.OrderType = mainOrder.Order.OrderType;
        Consumption.OrderProperty = mainOrder.Order.OrderProperty;
        Consumption.OrderSource = mainOrder.Order.OrderSource;
        Consumption.SnackTakeNumber = mainOrder.Order.SnackTakeNumber;
        Consumption.SnackBrand = mainOrder.Order.SnackBrand;
    }

    #region 购物车计算

    /// <summary>
    ///     重新计算购物车
    /// </summary>
    /// <param name="onlyCalPromo">只计算优惠</param>
    /// <param name="ignoreAutoRoundoff">忽略抹零</param>
    /// <param name="ignoreCalPromo">忽略流水单 优惠计算</param>
    /// <param name="forceCalcAmount">强制计算(POS保存后台订单时，已结算的情况下也强制计算)</param>
    public void CalcConsumptionAmount(bool onlyCalPromo = false, bool ignoreAutoRoundoff = false, bool ignoreCalPromo = false, bool forceCalcAmount = false)
    {
        // A consumption at or past Bill (settled) is not recalculated unless forced. Only the
        // item extends are rebuilt, so stored amounts stay as they are.
        if (Consumption.ConsumptionStatus >= DiningOrderStatus.Bill && !forceCalcAmount)
        {
            foreach (var order in Orders)
            {
                order.BuildItemExtends();
            }

            return;
        }

        foreach (var order in Orders)
        {
            order.CalcOrderItemsAmount();
        }

        // Cleared after item amounts are rebuilt, so the promo pass below does not reuse entries
        // from an earlier calculation.
        _subItemCache.Clear();

        var allDishes = OrderItems;
        var allFees = OrderFees;

        //流水单时 忽略优惠计算，直接取之前设置的实收价格
        if (!ignoreCalPromo)
        {
            // Each dish is reset to no promo, with actual and income amounts equal to origin,
            // before promos are applied again from scratch.
            foreach (var dish in allDishes)
            {
                dish.TotalPromoAmount = dish.TotalSumPromoAmount = dish.ItemTotalPromoAmount = dish.TotalOtherPromoAmount =
                    dish.ItemPayPromoAmount = dish.ItemPromoAmount = 0;
                dish.TotalActualAmount = dish.TotalOriginAmount;
                dish.ItemIncomeAmount = dish.TotalOriginAmount;
                dish.RefreshPromoExtra(new List<ItemPromoExtraVModel>());
                dish.BizExtraVm.PayCouponAmount = 0;
            }

            foreach (var fee in allFees)
            {
                // Delivery fees keep their promo fields and are not reset here.
                if (fee.FeeType != OrderFeeType.DeliveryFee)
                {
                    fee.PromoAmount = fee.PayPromoAmount = fee.TotalPromoAmount = 0;
                    fee.RefreshPromoExtra(new List<ItemPromoExtraVModel>());
                    fee.BizExtraVm.DeductionCouponAmount = 0;
                }
            }

            // Promos are recomputed from the just-reset amounts.
            CalcPromoPriceEntry();
        }
        else
        {
            // On a ledger bill the earlier promo records are kept and only the item promo amounts
            // are derived from them.
            SetOrderItemPromoAmounts();
        }

        // With onlyCalPromo the run stops after item promos: order totals, round-off and the
        // consumption summary are left as they were.
        if (!onlyCalPromo)
        {
            foreach (var order in Orders)
            {
                // Order amounts are calculated first and then recalculated, both after the promo
                // pass, so they include the new promo amounts.
                order.CalcOrderAmount();
                order.RecalculateOrderAmount();
            }

            //精算的订单外面已经自动抹零过了，这里不用处理
            if (!ignoreAutoRoundoff && Consumption.OrderProperty != OrderPropertyType.ThirdTakeout)
            {
                CreateAutoRoundoff();
            }

            // The consumption summary is built last, from order totals that already include promos
            // and round-off.
            CalcConsumptionInfo();
        }
    }

    /// <summary>
    /// 精算后台合并重算台账:
    /// 明细来自上一版快照(已精算,不预计算优惠、不抹零) → 只重建明细扩展并汇总。
    /// </summary>
    public void CalcSettledConsumptionAmount()
    {
        // Unlike CalcConsumptionAmount there is no status check, no item amount calculation, no
        // promo pass and no round-off. Snapshot amounts are summed as stored.
        foreach (var order in Orders)
        {
            order.BuildItemExtends();
        }
        CalcConsumptionInfo();
    }

    #endregion
}
