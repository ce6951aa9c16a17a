/*
 * Holds one restaurant bill: the consumption record, its payments, orders, promotions and
 * deposits, which MessagePack stores under string keys. Amounts and item lists such as OrderItems,
 * OrderFees, ReceivedAmount and NeedPayAmount are recomputed from Orders, Pays and Consumption on
 * every read rather than cached. Members marked IgnoreMember hold promotion-calculation working
 * state (activity lists, coupon-to-dish maps, time points, priority rules) that the clone methods
 * copy or share explicitly. The printing and invoicing switches write into Consumption.BizExtraVm
 * through RefreshBizExtra only while saveSwitch is true. Each clone re-points its promotions'
 * GetConfigFunc at itself through LockParentOrderItem.
 */
using MessagePack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionRule;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.DeductionCoupon;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon;
using DALLALIN.RMS.BusinessLogicCommon.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;
using TinyPinyin;
using static DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionRule.DiscountOrderRuleConfig;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

/// <summary>
/// 餐厅端消费金额数据结构,
/// </summary>
[MessagePackObject]
public partial class ConsumptionLogic
{
    /// <summary>
    /// 消费信息
    /// </summary>
    [Key("consumption")]
    public ConsumptionData Consumption { get; private set; }

    /// <summary>
    /// 支付信息
    /// </summary>
    [Key("pays")]
    public List<ConsumptionPayVModel> Pays { get; private set; }

    /// <summary>
    /// 订单信息
    /// </summary>
    [Key("orders")]
    public List<OrderModel> Orders { get; private set; }

    /// <summary>
    /// 当前消费金额计算使用的渠道
    /// </summary>
    [IgnoreMember]
    public ChannelType CurrentChannelType => MainOrder.Order.ChannelType;

    /// <summary>
    /// 计算金额需要的辅助数据
    ///
    /// 筛选大于订单开始时间的活动，同一天的营销活动也参与计算
    /// </summary>
    [IgnoreMember] public List<PromoBaseVModel> TotalPromoActivites => totalPromoActivites;

    /// <summary>
    /// Starts as an empty list, so TotalPromoActivites reads as empty rather than null until
    /// something replaces it.
    /// </summary>
    [IgnoreMember]
    private List<PromoBaseVModel> totalPromoActivites = new();

    private static readonly DateTime MinDateTime = new(1900, 1, 1, 0, 0, 0, DateTimeKind.Local);

    /// <summary>
    /// Plain pass-through to promoTimePoints with no checks; the backing field has no initializer,
    /// so this is null until assigned.
    /// </summary>
    [IgnoreMember]
    private List<DateTime> PromoTimePoints
    {
        get
        {
            return promoTimePoints;
        }

        set
        {
            promoTimePoints = value;
        }
    }

    /// <summary>
    /// 维护了整个核算过程中的优惠券和菜品的对应关系
    /// 同生效状态下一个菜品只能参加一个优惠券
    /// </summary>
    [IgnoreMember]
    private Dictionary<long, List<CouponDishMapVModel>> couponDishMaps = [];

    /// <summary>
    /// 维护了整个核算过程中的划菜券和菜品的对应关系
    /// 同生效状态下一个菜品只能参加一个划菜券
    /// </summary>
    [IgnoreMember]
    private Dictionary<long, List<DeductionCouponDishVModel>> deductionCouponDishMaps = [];

    /// <summary>
    /// DeepClone gives the copy its own deep copy of this map, but DeepCloneShallow hands the copy
    /// the same instance.
    /// </summary>
    [IgnoreMember] private Dictionary<long, List<PromoActivityDetailModel>> promoActivityDetailMaps = [];

    /// <summary>
    /// Starts empty and is separate from the static DefaultPromoPriorityRule; both clone methods
    /// carry it over, deep in DeepClone and by reference in DeepCloneShallow.
    /// </summary>
    [IgnoreMember] private List<DiscountOrderConfig> promoPriorityRule = [];
    /// <summary>
    /// Both clone methods share this dictionary by reference, so an entry added through a clone is
    /// visible from the source and the reverse.
    /// </summary>
    [IgnoreMember] public Dictionary<string, object> promosConfigMap = [];
    [IgnoreMember] private PromoEngine promoEngine;

    /// <summary>
    /// Neither clone method copies this, so every new instance, clones included, starts with an
    /// empty cache.
    /// </summary>
    [IgnoreMember]
    private Dictionary<long, List<OrderItemData>> _subItemCache = new();

    [IgnoreMember] public PromoEngine PromoEngine => promoEngine;

    /// <summary>
    /// Not copied by either clone method, so a clone starts with this unset.
    /// </summary>
    [IgnoreMember] public PromoStrategy PromoStrategy { get; set; }

    /// <summary>
    /// Gets the main order from the collection of orders.
    /// If there is only one order, it returns that order.
    /// If there are multiple orders, it returns the order that is not marked as a small group order.
    /// </summary>
    [IgnoreMember]
    public OrderModel MainOrder
    {
        // Picks the main order once and caches it in mainOrder; later changes to Orders do not
        // change the cached choice.
        get
        {
            // With an empty Orders list, First() throws InvalidOperationException.
            if (mainOrder == null)
            {
                // Example: with two orders where neither has IsGroupMain == 1, the fallback picks
                // the first order in the list.
                if (Orders.Count == 1)
                    mainOrder = Orders.First();
                else
                    mainOrder = Orders.FirstOrDefault(a => a.Order.IsGroupMain == 1) ?? Orders.First();
            }

            return mainOrder;
        }
    }

    /// <summary>
    /// 主订单的桌台ID
    /// </summary>
    [IgnoreMember]
    public long MainTableId => MainOrder.Order.TableId;

    [IgnoreMember]
    private OrderModel mainOrder;

    /// <summary>
    /// 会员优惠券
    /// </summary>
    [IgnoreMember]
    public List<PromoBaseVModel> MemberCoupons { get; set; }

    /// <summary>
    /// 购物车服务员姓名
    /// </summary>
    [IgnoreMember]
    public string ShopCartCommissStaffName { get; set; }

    /// <summary>
    /// 购物车服务员id
    /// </summary>
    [IgnoreMember]
    public long ShopCartCommissStaffId { get; set; }

    private bool saveSwitch;

    private long selectedOrderId;

    /// <summary>
    /// 全单打印
    /// </summary>
    [IgnoreMember]
    public bool PrintSettleBill
    {
        // With no BizExtraVm, full-bill printing reads as on, while the other three switches below
        // read as off.
        get => Consumption.BizExtraVm?.PrintSettleBill ?? true;
        set
        {
            // While saveSwitch is false the assignment is dropped and the getter keeps returning
            // the stored value.
            if (saveSwitch)
            {
                // Creates the extra-data object when none exists, so the flag can be set;
                // RefreshBizExtra then writes it back to the consumption record.
                var bizExtra = Consumption.BizExtraVm ?? new ConsumptionBizExtraVModel();
                bizExtra.PrintSettleBill = value;
                Consumption.RefreshBizExtra(bizExtra);
            }
        }
    }

    /// <summary>
    /// 结账后开票
    /// </summary>
    [IgnoreMember]
    public bool InvoiceAfterSettle
    {
        get => Consumption.BizExtraVm?.InvoiceAfterSettle ?? false;
        set
        {
            // Same gated write pattern as PrintSettleBill.
            if (saveSwitch)
            {
                var bizExtra = Consumption.BizExtraVm ?? new ConsumptionBizExtraVModel();
                bizExtra.InvoiceAfterSettle = value;
                Consumption.RefreshBizExtra(bizExtra);
            }
        }
    }

    /// <summary>
    /// 厨打
    /// </summary>
    [IgnoreMember]
    public bool KitBillPrint
    {
        get => Consumption.BizExtraVm?.KitBillPrint ?? false;
        set
        {
            // Same gated write pattern as PrintSettleBill.
            if (saveSwitch)
            {
                var bizExtra = Consumption.BizExtraVm ?? new ConsumptionBizExtraVModel();
                bizExtra.KitBillPrint = value;
                Consumption.RefreshBizExtra(bizExtra);
            }
        }
    }

    /// <summary>
    /// 餐牌票打印
    /// </summary>
    [IgnoreMember]
    public bool TableBillPrint
    {
        get => Consumption.BizExtraVm?.TableBillPrint ?? false;
        set
        {
            // Same gated write pattern as PrintSettleBill.
            if (saveSwitch)
            {
                var bizExtra = Consumption.BizExtraVm ?? new ConsumptionBizExtraVModel();
                bizExtra.TableBillPrint = value;
                Consumption.RefreshBizExtra(bizExtra);
            }
        }
    }


    /// <summary>
    /// 是否正在合单结账
    /// </summary>
    [IgnoreMember]
    public bool IsGroupOrder => Orders.Count > 1;

    /// <summary>
    /// 可退押金金额
    /// </summary>
    [IgnoreMember]
    public decimal AllowRefundDepositAmount =>
        OrderFees.FirstOrDefault(a => a.FeeType == OrderFeeType.DepositFee)?.OriginAmount ?? decimal.Zero;

    /// <summary>
    /// 优惠信息
    /// </summary>
    [Key("consumptionPromos")]
    public List<ConsumptionPromoData> ConsumptionPromos { get; private set; } = new();

    /// <summary>
    /// 预定或押金
    /// </summary>
    [Key("consumptionDeposits")]
    public List<ConsumptionDepositData> ConsumptionDeposits { get; private set; } = new();


    /// <summary>
    /// Full copy: besides the persisted data, the promotion maps, time points, priority rule and
    /// member coupons get their own deep copies. autoRoundoffRule and promosConfigMap are still
    /// shared with the source.
    /// </summary>
    public ConsumptionLogic DeepClone()
    {
        // Goes through the private parameterless constructor, so every field without an
        // initializer starts at its default.
        var tgCloneModel = new ConsumptionLogic
        {
            Consumption = Consumption.DeepCloneByEmit(),
            Pays = Pays.DeepCloneByEmit()
        };
        // Tests the cardInfo field rather than the CardInfo property, so an instance that has
        // never loaded its card does not parse CardExtra just to be cloned.
        tgCloneModel.CardInfo = cardInfo != null ? CardInfo.DeepCloneByEmit() : null;

        // Each order is cloned on its own, so changing items in the copy leaves the source orders
        // untouched.
        tgCloneModel.Orders = Orders.Select(a => a.DeepCloneByEmit()).ToList();
        tgCloneModel.totalPromoActivites = totalPromoActivites.DeepCloneByEmit();
        tgCloneModel.promoActivityDetailMaps = promoActivityDetailMaps.DeepCloneByEmit();
        tgCloneModel.couponDishMaps = couponDishMaps.DeepCloneByEmit();
        tgCloneModel.deductionCouponDishMaps = deductionCouponDishMaps.DeepCloneByEmit();
        tgCloneModel.autoRoundoffRule = autoRoundoffRule;
        tgCloneModel.ConsumptionDeposits = ConsumptionDeposits.DeepCloneByEmit();
        tgCloneModel.ConsumptionPromos = ConsumptionPromos.DeepCloneByEmit();
        tgCloneModel.PromoTimePoints = PromoTimePoints.DeepCloneByEmit();
        tgCloneModel.promoPriorityRule = promoPriorityRule.DeepCloneByEmit();
        tgCloneModel.MemberCoupons = MemberCoupons.DeepCloneByEmit();
        // Has to run after MemberCoupons and totalPromoActivites are assigned above; it binds the
        // copied promotions' GetConfigFunc to this clone's GetOrAddPromoConfig.
        tgCloneModel.LockParentOrderItem();
        tgCloneModel.promosConfigMap = promosConfigMap;
        tgCloneModel._skipItemCloneInPromoEngine = true;
        return tgCloneModel;
    }

    /// <summary>
    /// Deep-copies the persisted data, the activity list and the member coupons, but shares
    /// promoActivityDetailMaps, both coupon-dish maps, PromoTimePoints and promoPriorityRule with
    /// the source, so changing those through either instance affects both.
    /// </summary>
    public ConsumptionLogic DeepCloneShallow()
    {
        //原先是禁止clone的，但是外卖详情到购物车的时候，会对核算金额进行clone操作，因此Clone需要统一支持。
        var tgCloneModel = new ConsumptionLogic
        {
            Consumption = Consumption.DeepCloneByEmit(),
            Pays = Pays.DeepCloneByEmit()
        };
        tgCloneModel.CardInfo = cardInfo != null ? CardInfo.DeepCloneByEmit() : null;

        tgCloneModel.Orders = Orders.Select(a => a.DeepCloneByEmit()).ToList();
        tgCloneModel.totalPromoActivites = totalPromoActivites.DeepCloneByEmit();
        tgCloneModel.ConsumptionDeposits = ConsumptionDeposits.DeepCloneByEmit();
        tgCloneModel.ConsumptionPromos = ConsumptionPromos.DeepCloneByEmit();
        tgCloneModel.MemberCoupons = MemberCoupons.DeepCloneByEmit();
        // Same instances as the source, not copies.
        tgCloneModel.promoActivityDetailMaps = promoActivityDetailMaps;
        tgCloneModel.couponDishMaps = couponDishMaps;
        tgCloneModel.deductionCouponDishMaps = deductionCouponDishMaps;
        tgCloneModel.PromoTimePoints = PromoTimePoints;
        tgCloneModel.promoPriorityRule = promoPriorityRule;
        tgCloneModel.autoRoundoffRule = autoRoundoffRule;
        tgCloneModel._skipItemCloneInPromoEngine = true;
        tgCloneModel.LockParentOrderItem();
        tgCloneModel.promosConfigMap = promosConfigMap;
        return tgCloneModel;
    }

    /// <summary>
    /// Re-points each promotion's config lookup at this instance; the lambdas capture this, and
    /// either list may be null.
    /// </summary>
    private void LockParentOrderItem()
    {
        if (MemberCoupons != null)
            foreach (var t in MemberCoupons)
                t.GetConfigFunc = (a, b, c, d) => GetOrAddPromoConfig(a, b, c, d);

        if (totalPromoActivites != null)
            foreach (var t in totalPromoActivites)
                t.GetConfigFunc = (a, b, c, d) => GetOrAddPromoConfig(a, b, c, d);
    }

    [IgnoreMember]
    public CardDetailVModel CardInfo
    {
        // Loads lazily: CardExtra is parsed only while cardInfo is null and the text is not blank.
        // With blank CardExtra the result stays null and the check repeats on each read.
        get
        {
            //延迟加载
            if (cardInfo == null && !string.IsNullOrWhiteSpace(Consumption.CardExtra))
                cardInfo = DeserializeMemberCard(Consumption.CardExtra);

            return cardInfo;
        }
        // Setting null makes the next read parse CardExtra again, if it is not blank.
        set => cardInfo = value;
    }

    private CardDetailVModel cardInfo = null;

    /// <summary>
    /// Used only by the clone methods, which fill the members themselves.
    /// </summary>
    private ConsumptionLogic()
    {
    }

    /// <summary>
    /// 升级数据后需要重新对计算金额的对象重新赋值
    /// </summary>
    [SerializationConstructor]
    public ConsumptionLogic(ConsumptionData consumption, List<ConsumptionPayVModel> pays,
        List<ConsumptionPromoData> consumptionPromos, List<ConsumptionDepositData> consumptionDeposits,
        List<OrderModel> orders)
    {
        // Stores the given references as they are, with no null checks; the non-null defaults on
        // ConsumptionPromos and ConsumptionDeposits are replaced by whatever is passed in, null
        // included.
        Consumption = consumption;
        Pays = pays;
        Orders = orders;
        ConsumptionPromos = consumptionPromos;
        ConsumptionDeposits = consumptionDeposits;
    }


    /// <summary>
    /// 是否存在支付
    /// </summary>
    [IgnoreMember]
    public bool ExistsPay => Pays?.Any(a => a.Pay.PayStatus is PayStatus.Paying or PayStatus.PartRefund or PayStatus.Refund) ?? false;

    /// <summary>
    /// 实付金额
    /// </summary>
    [IgnoreMember]
    public decimal PaidAmount => Pays?.Where(payItem => payItem.Pay.IsSuccessPay)
        .Sum(payItem => payItem.Pay.PaidAmount) ?? 0;

    internal const int MAX_ORDER_ITEM_NUM = 999999;

    /// <summary>
    /// Static logging delegates shared by every instance; they stay null until some code assigns
    /// them.
    /// </summary>
    internal static Action<string> LogInfo;

    internal static Action<string, Exception> LogError;

    /// <summary>
    /// Static id-supplier delegate shared by every instance; null until assigned.
    /// </summary>
    public static Func<long> GetSnowFlakeId;

    /// <summary>
    /// Being static readonly, these property-name arrays can only be assigned during static
    /// initialization.
    /// </summary>
    public static readonly string[] ConsumptionDataProps;

    public static readonly string[] OrderDataProps;

    public static readonly string[] OrderItemDataProps;

    public static readonly string[] ConsumptionPayDataProps;

    public static readonly string[] PayCouponDataProps;

    public static readonly string[] ConsumptionPromoDataProps;

    public static readonly string[] OrderFeeDataProps;

    public static readonly string[] ConsumptionDepositDataProps;

    /// <summary>
    /// True when at least one fee is charged by consumption time.
    /// </summary>
    [IgnoreMember]
    public bool ExistsTimeService => OrderFees?.Any(a => a.ServiceFeeType == ServiceFeePlanType.ByConsumptionTime) ?? false;


    /// <summary>
    /// 已经实际收到现金
    /// </summary>
    [IgnoreMember]
    public decimal ReceivedAmount => Pays.Where(a => a.Pay.IsSuccessPay)
        .Sum(a => a.Pay.PaidAmount);

    /// <summary>
    /// (按照先进先出法，计算出，下一次支付支付方式现金收招的支付金额，供预定计算使用)
    /// paymentId根据先进先出排序好的. 注意：Chg都不算进去
    /// </summary>
    /// <param name="paymentId"></param>
    /// <returns></returns>
    public decimal GetPrepareReceivedAmount(List<long> paymentId)
    {
        // Only the listed payment IDs that are confirmed are summed.
        return Pays.Where(a => paymentId.Contains(a.Pay.Id))
            .Where(a => a.Pay.IsSuccessPay).Sum(a => a.Pay.PaidAmount);
    }

    /// <summary>
    /// 按照营收口径 尚需支付 = 抹零后的金额   抹零后的金额之后会有个尾款换算的步骤 按照比例会有精度偏差
    /// </summary>
    [IgnoreMember]
    public decimal NeedPayAmount => Consumption.TotalActualAmount;

    /// <summary>
    /// Example: NeedPayAmount 100 with 30 successfully paid gives 70; if 120 has been paid, the
    /// result is -20.
    /// </summary>
    [IgnoreMember]
    public decimal TotalObligationAmount => NeedPayAmount - ReceivedAmount;

    /// <summary>
    /// 合单Orders中可以被重新修改的订单ID集合
    /// </summary>
    [IgnoreMember]
    public List<long> GroupOrderedIds
    {
        // Example: with orders 1, 2 and 3 and stored ids {2, 5}, the getter returns {2}, because 5
        // matches no loaded order. With nothing stored, it returns all three. A single-order bill
        // returns only the main order's id.
        get
        {
            if (Orders.Count > 1)
            {
                if (Consumption.BizExtraVm?.GroupOrderIds == null || Consumption.BizExtraVm.GroupOrderIds.Count == 0)
                    return Orders.Select(a => a.Order.Id).ToList();

                var groupOrderIds = Consumption.BizExtraVm.GroupOrderIds;
                // Keeps only the stored IDs that belong to a loaded order, as a new list, so the
                // stored BizExtraVm list is left as it was.
                return groupOrderIds.Where(a => Orders.Any(b => b.Order.Id == a)).ToList();
            }

            return new List<long>(1) { MainOrder.Order.Id };
        }
        // Unlike the print switches, this setter is not gated by saveSwitch and always writes
        // through RefreshBizExtra.
        set
        {
            var bizExtra = Consumption.BizExtraVm ?? new ConsumptionBizExtraVModel();

            // An empty stored list means "all orders" to the getter, so clearing the selection and
            // selecting everything end up the same.
            if (value == null || value.Count == 0)
                bizExtra.GroupOrderIds = new List<long>();
            else
            {
                // Example: orders {1, 2} and value {2, 1, 1} form the same set, so an empty list
                // is stored and the getter later returns {1, 2}.
                var allIds = Orders.Select(a => a.Order.Id);
                // 检查传入的ID集合是否与Orders中现有订单ID集合相同，忽略顺序和元素重复
                bizExtra.GroupOrderIds =
                    new HashSet<long>(allIds).SetEquals(value)
                        ? new List<long>()
                        : value;
            }

            Consumption.RefreshBizExtra(bizExtra);
        }
    }

    /// <summary>
    /// 购物车中的菜品(不包含已下单菜品)
    /// </summary>
    public List<OrderItemData> GetShopCartItems()
    {
        // Builds a new list on each call from all orders' items.
        return OrderItems.Where(a => a.IsShopCart).ToList();
    }

    /// <summary>
    /// 购物车中有无菜品
    /// </summary>
    [IgnoreMember]
    public bool HasShopCartItem
    {
        // Checks order by order without building the flattened OrderItems list.
        get { return Orders.Any(order => order.OrderItems.Any(a => a.IsShopCart)); }
    }

    /// <summary>
    /// 账单菜品项
    /// </summary>
    [IgnoreMember]
    public List<OrderItemData> OrderItems => Orders.SelectMany(o => o.OrderItems).ToList();

    /// <summary>
    /// 费用
    /// </summary>
    [IgnoreMember]
    public List<OrderFeeData> OrderFees => Orders.SelectMany(o => o.OrderFees).ToList();

    /// <summary>
    /// 获取界面展示订单项的金额（因为可能合单结账，因此可能多个归属关系）
    /// </summary>
    public List<ShowOrderItemVModel> GetShowItems()
    {
        // For a single order the items are wrapped as they are, not copied, so changes made
        // through the view reach the order.
        if (!IsGroupOrder)
            return OrderItems.Select(a => new ShowOrderItemVModel { Id = a.GroupUniFlag, Item = a }).ToList();

        var showOrderItems = new List<ShowOrderItemVModel>();
        // A merged bill shows one row per ItemId across all orders. Example: ItemId 7 with
        // quantity 2 for 20 in one order and quantity 1 for 10 in another shows quantity 3 for 30.
        var allDishes = OrderItems.GroupBy(a => a.ItemId);
        foreach (var dishItems in allDishes)
        {
            // The first item is deep-copied as the row template, so summing into it leaves the
            // real items alone; OriginItems still holds the originals.
            var showSingleItem = ObjectCopyUtil.DeepCloneByEmit(dishItems.First());
            SumDishItems(showSingleItem, dishItems.ToList());
            showOrderItems.Add(new ShowOrderItemVModel { Id = showSingleItem.GroupUniFlag, Item = showSingleItem, OriginItems = dishItems.ToList() });
        }

        return showOrderItems;
    }

    /// <summary>
    /// Zeroes and then sums only the ten amount and quantity fields; every other field keeps the
    /// value copied from the first item.
    /// </summary>
    private static void SumDishItems(OrderItemData showSingleItem, List<OrderItemData> dishItems)
    {
        showSingleItem.ItemOriginAmount = decimal.Zero;
        showSingleItem.ItemNum = decimal.Zero;
        showSingleItem.ItemPayPromoAmount = decimal.Zero;
        showSingleItem.ItemPromoAmount = decimal.Zero;
        showSingleItem.ItemTotalPromoAmount = decimal.Zero;
        showSingleItem.TotalOtherPromoAmount = decimal.Zero;
        showSingleItem.TotalPromoAmount = decimal.Zero;
        showSingleItem.TotalSumPromoAmount = decimal.Zero;
        showSingleItem.TotalActualAmount = decimal.Zero;
        showSingleItem.TotalOriginAmount = decimal.Zero;

        foreach (var item in dishItems)
        {
            showSingleItem.ItemOriginAmount += item.ItemOriginAmount;
            showSingleItem.ItemNum += item.ItemNum;
            showSingleItem.ItemPayPromoAmount += item.ItemPayPromoAmount;
            showSingleItem.ItemPromoAmount += item.ItemPromoAmount;
            showSingleItem.ItemTotalPromoAmount += item.ItemTotalPromoAmount;
            showSingleItem.TotalOtherPromoAmount += item.TotalOtherPromoAmount;
            showSingleItem.TotalPromoAmount += item.TotalPromoAmount;
            showSingleItem.TotalSumPromoAmount += item.TotalSumPromoAmount;
            showSingleItem.TotalActualAmount += item.TotalActualAmount;
            showSingleItem.TotalOriginAmount += item.TotalOriginAmount;
        }
    }

    /// <summary>
    /// Sums the original amounts of fees charged by consumption time, giving 0 when there are none.
    /// </summary>
    [IgnoreMember]
    public decimal PrepareAmount => OrderFees?.Where(a => a.ServiceFeeType == ServiceFeePlanType.ByConsumptionTime).Sum(a => a.OriginAmount) ?? 0;

    /// <summary>
    /// Replaces the whole payment list with the given reference; nothing is merged or checked.
    /// </summary>
    public void RefundPays(List<ConsumptionPayVModel> payModels)
    {
        Pays = payModels;
    }

    /// <summary>
    /// 默认折扣优先级需要与小票打印那边非激活优惠
    /// </summary>
    private static readonly List<DiscountOrderConfig> DefaultPromoPriorityRule =
    [
        new(PromoScopeEnums.MemberCoupon, PromoCateEnums.MemberCoupon, PromoTypeEnums.None, 4),
        new(PromoScopeEnums.Activity, PromoCateEnums.Activity, PromoTypeEnums.None, 3),
        // 组合优惠在优惠卷上层
        new(PromoScopeEnums.Combine, PromoCateEnums.Combine, PromoTypeEnums.None, 2),
        new(PromoScopeEnums.Activity, PromoCateEnums.VipFreeDish, PromoTypeEnums.None, 1),
        new(PromoScopeEnums.VIP, PromoCateEnums.NormalVIP, PromoTypeEnums.LeveVIP, 0)
    ];

    /// <summary>
    /// Set elsewhere in the class; the clone methods do not copy it, so a clone starts with false.
    /// </summary>
    [IgnoreMember] private bool _hasExternalPriorityRule;
    /// <summary>
    /// Both clone methods set this to true on the copy.
    /// </summary>
    [IgnoreMember] private bool _skipItemCloneInPromoEngine;
    /// <summary>
    /// Both clone methods share this rule object by reference.
    /// </summary>
    [IgnoreMember] private AutoRoundOffRule autoRoundoffRule;
    /// <summary>
    /// No initializer, so it is null until assigned through PromoTimePoints.
    /// </summary>
    private List<DateTime> promoTimePoints;
}
