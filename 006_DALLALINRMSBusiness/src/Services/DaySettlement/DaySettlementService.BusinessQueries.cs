/*
 * Builds the revenue section of the day-settlement result from order, promotion and exception
 * records the caller has already loaded. QueryBusiness awaits three builders in turn: order
 * metrics for dine-in, takeaway and takeout, promotion totals split into three promo buckets, and
 * exception data. The metrics use only orders with HasOrderIssue set and sort them by
 * OrderSourceType. They need the business day count to turn counts into per-table rates. In the
 * promotion builder, the groups are filled first, and a bucket is listed only when its GroupList
 * ends up non-empty.
 */
using System.Collections.Immutable;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services.DaySettlement;

public partial class DaySettlementService : BaseService
{
    #region 营收经营数据信息

    /// <summary>
    /// 营收-业绩概况
    /// </summary>
    private async Task<DaySettlementBusinessDataViewModel?> QueryBusiness(List<DaySettlementOrderRecord> orderRecords, List<DaySettlementPromoRecord> promoRecords, List<DaySettlementExceptionRecord> exceptionSum, int businessDayCount)
    {
        // The builders run one after another, each await finishing before the next starts, and a
        // null result is stored as it is.
        var businessViewModel = new DaySettlementBusinessDataViewModel
        {
            MetricsTypeData = await QueryBusinessMetrics(orderRecords, businessDayCount),
            PromoData = await QueryBusinessPromo(orderRecords, promoRecords),
            ExceptionData = await QueryBusinessException(exceptionSum, promoRecords)
        };

        return businessViewModel;
    }

    /// <summary>
    /// 营收-优惠记录
    /// </summary>
    private async Task<DaySettlementBusinessPromo?> QueryBusinessPromo(List<DaySettlementOrderRecord> orderRecords, List<DaySettlementPromoRecord> promoSum)
    {
        var promoViewModel = new DaySettlementBusinessPromo
        {
            TotalPromoAmount = promoSum.Sum(A => A.OrderPromoAmount + A.PayPromoAmount + A.OrderPayoutAmount),
            PromoTypeList = new List<DaySettlementBusinessPromoType>()
        };
        var orderPromo = new DaySettlementBusinessPromoType
        {
            PromoType = 0,
            PromoTypeName = "订单优惠",
            PromoTypeDesc = "营销活动或手动打折给到顾客的优惠"
        };
        var payPromo = new DaySettlementBusinessPromoType
        {
            PromoType = 1,
            PromoTypeName = "支付优惠",
            PromoTypeDesc = "使用抵用券或团购券等支付时的优惠"
        };
        var payoutPromo = new DaySettlementBusinessPromoType
        {
            PromoType = 2,
            PromoTypeName = "订单支出",
            PromoTypeDesc = "外卖带来的抽佣、配送费等支出"
        };

        // Order promotions are split by PromoType, while the pay and payout buckets below filter
        // on PayType.
        SetPromoGroup(orderPromo, promoSum, "手动折扣", A => A.PromoType == (int)PromoType.Discount);
        SetPromoGroup(orderPromo, promoSum, "抹零免单", A => A.PromoType == (int)PromoType.Free);
        SetPromoGroup(orderPromo, promoSum, "营销活动", A => A.PromoType == (int)PromoType.Marketing);
        SetPromoGroup(orderPromo, promoSum, "会员权益", A => A.PromoType == (int)PromoType.VipRights);
        SetPromoGroup(orderPromo, promoSum, "优惠券", A => A.PromoType == (int)PromoType.Coupon);
        SetPromoGroup(orderPromo, promoSum, "第三方平台优惠", A => A.PromoType == (int)PromoType.ThirdPartyDiscount);

        // MerchantDiscount and BelowMinDiscount records share this one label.
        SetPromoGroup(payPromo, promoSum, "商家优惠", A => A.PayType == (int)PayDepositType.MerchantDiscount || A.PayType == (int)PayDepositType.BelowMinDiscount);

        SetPromoGroup(payoutPromo, promoSum, "团购抽佣", A => A.PayType == (int)PayDepositType.GroupBuyCommission);
        SetPromoGroup(payoutPromo, promoSum, "外卖抽佣", A => A.PayType == (int)PayDepositType.TakeawayCommission);

        // These checks must come after every SetPromoGroup call. A bucket with an empty GroupList
        // is left out, so the list holds zero to three types, in the order order promo, pay promo,
        // payout.
        if (orderPromo.GroupList.Count > 0) promoViewModel.PromoTypeList.Add(orderPromo);
        if (payPromo.GroupList.Count > 0) promoViewModel.PromoTypeList.Add(payPromo);
        if (payoutPromo.GroupList.Count > 0) promoViewModel.PromoTypeList.Add(payoutPromo);

        return promoViewModel;
    }

    /// <summary>
    /// 营收-收入支出金额
    /// </summary>
    private async Task<List<DaySettlementBusinessMetricsType>?> QueryBusinessMetrics(List<DaySettlementOrderRecord> orderRecords, int businessDayCount)
    {
        daySettlementBusiness.GetDb();

        //只要已确认或已出单的订单
        var validOrders = orderRecords.Where(A => A.HasOrderIssue);

        var posViewModel = new DaySettlementBusinessMetricsType
        {
            MetricsTypeName = "堂食",
            MetricsTypeId = 1,
            Detials = new List<DaySettlementBusinessMetricsDetial>(),
            TakeTypeList = new List<DaySettlementBusinessMetricsTakeType>()
        };

        #region 堂食

        var posOrders = validOrders.Where(A => A.OrderSourceType == OrderSourceType.POS开台点餐).ToList();

        var tableOpenNumber = posOrders.Count;
        // hasTable sums IsOpenTable rather than counting orders, and it feeds only the turn-table
        // rate.
        var hasTable = posOrders.Sum(A => A.IsOpenTable);
        var guestCount = posOrders.Sum(A => A.GuestCount);

        var bussTables = DataCache.Instance.Tables;

        var sumTable = (decimal)bussTables.Count;
        // Rate is openings / (tables × days) × 100, and zero tables or a non-positive day count
        // gives 0 instead of a division by zero. Example: 30 openings, 10 tables and 2 days give
        // 30 / 20 × 100 = 150.
        var openTableRate = (sumTable == decimal.Zero || businessDayCount <= 0 ? decimal.Zero : tableOpenNumber / (sumTable * businessDayCount) * 100).ToFixed(2);
        openTableRate = openTableRate > decimal.Zero ? openTableRate : decimal.Zero;
        var openTableRateDec = $"开台率{openTableRate}%={businessDayCount}天堂食累计开台{tableOpenNumber}次 / (门店桌台数{sumTable}*{businessDayCount})";
        // Only settled openings beyond one per table per day count. Example: hasTable 30 with 10
        // tables over 2 days gives (30 − 20) / 20 × 100 = 50. hasTable 15 gives −25, which the
        // next line clamps to 0.
        var turnTableRate = (sumTable == decimal.Zero || businessDayCount <= 0 ? decimal.Zero : (hasTable - sumTable * businessDayCount) / (sumTable * businessDayCount) * 100).ToFixed(2);
        turnTableRate = turnTableRate > decimal.Zero ? turnTableRate : decimal.Zero;
        var turnTableRateDec = $"翻台率{turnTableRate}%=({businessDayCount}天堂食开台并结账{hasTable}次-门店桌台数{sumTable}*{businessDayCount}) / (门店总桌台数{sumTable}*{businessDayCount})";
        // Guests are divided by table-days, not by seats, so 50 guests over 10 tables and 2 days
        // give 250.
        var guestLoadRate = (sumTable == decimal.Zero || businessDayCount <= 0 ? decimal.Zero : guestCount / (sumTable * businessDayCount) * 100).ToFixed(2);
        guestLoadRate = guestLoadRate > decimal.Zero ? guestLoadRate : decimal.Zero;
        var guestLoadRateDec = $"上座率{guestLoadRate}%=({businessDayCount}天堂食累计就餐人数{guestCount}人 / (门店桌台数{sumTable}*{businessDayCount})";
        guestCount = guestCount <= 0 ? 1 : guestCount;

        posViewModel.Detials.AddRange(QueryTypeMetricsSum(posOrders, ""));
        // This count leaves out orders in Billing status, so it can be lower than the openings
        // used in the rate above.
        posViewModel.Detials.Add(new DaySettlementBusinessMetricsDetial
        {
            MetricsName = "堂食开台次数",
            MetricsData = posOrders.Where(A => A.OrderStatus != (int)BusinOrderStatus.Billing).Count().ToString()
        });
        // Total dining time is divided by the number of orders with a positive DiningTime, and
        // Math.Max keeps the divisor at least 1. Example: 40, 60 and 0 give 100 / 2 = 50.
        posViewModel.Detials.Add(new DaySettlementBusinessMetricsDetial
        {
            MetricsName = "平均就餐时长",
            MetricsData = (posOrders.Sum(A => A.DiningTime) / Math.Max(posOrders.Count(A => A.DiningTime > 0), 1)).MinToDayHourMin(true)
        });
        posViewModel.Detials.Add(new DaySettlementBusinessMetricsDetial
        {
            MetricsName = "开台率",
            MetricsData = openTableRate + "%",
            MetricsDesc = openTableRateDec
        });
        posViewModel.Detials.Add(new DaySettlementBusinessMetricsDetial
        {
            MetricsName = "翻台率",
            MetricsData = turnTableRate + "%",
            MetricsDesc = turnTableRateDec
        });
        posViewModel.Detials.Add(new DaySettlementBusinessMetricsDetial
        {
            MetricsName = "上座率",
            MetricsData = guestLoadRate + "%",
            MetricsDesc = guestLoadRateDec
        });

        #endregion

        #region 外带

        // The takeaway section carries only summed metrics, and its TakeTypeList stays empty.
        var takingsViewModel = new DaySettlementBusinessMetricsType
        {
            MetricsTypeName = "外带",
            MetricsTypeId = 2,
            Detials = new List<DaySettlementBusinessMetricsDetial>(),
            TakeTypeList = new List<DaySettlementBusinessMetricsTakeType>()
        };

        var takings = validOrders.Where(A => A.OrderSourceType == OrderSourceType.POS收银).ToList();
        takingsViewModel.Detials.AddRange(QueryTypeMetricsSum(takings, ""));

        #endregion

        #region 外卖

        var takeoutViewModel = new DaySettlementBusinessMetricsType
        {
            MetricsTypeName = "外卖",
            MetricsTypeId = 3,
            Detials = new List<DaySettlementBusinessMetricsDetial>(),
            TakeTypeList = new List<DaySettlementBusinessMetricsTakeType>()
        };

        var allTakeout = new DaySettlementBusinessMetricsTakeType
        {
            MetricsTakeTypeName = "全部外卖",
            MetricsTakeTypeId = 0,
            Detials = new List<DaySettlementBusinessMetricsDetial>()
        };
        // The combined entry goes in first with id 0, ahead of the per-source entries.
        takeoutViewModel.TakeTypeList.Add(allTakeout);

        var takeouts = validOrders.Where(A => A.OrderSourceType == OrderSourceType.SaaS点餐).ToList();
        allTakeout.Detials.AddRange(QueryTypeMetricsSum(takeouts));

        // There is one group per TakeOrderSourceType that occurs, so a source with no orders gets
        // no entry.
        var takeoutTypes = takeouts.GroupBy(A => A.TakeOrderSourceType).ToDictionary(A => A.Key, A => A.ToList());

        foreach (var takeoutType in takeoutTypes)
        {
            // Every per-source entry gets MetricsTakeTypeId 1, so the id tells the combined entry
            // apart from source entries but not the sources from each other.
            var takeoutTypeViewModel = new DaySettlementBusinessMetricsTakeType
            {
                MetricsTakeTypeName = takeoutType.Key.GetDescription(),
                MetricsTakeTypeId = 1,
                Detials = new List<DaySettlementBusinessMetricsDetial>()
            };
            takeoutViewModel.TakeTypeList.Add(takeoutTypeViewModel);

            takeoutTypeViewModel.Detials.AddRange(QueryTypeMetricsSum(takeoutType.Value));
        }

        #endregion

        // The sections come back in the fixed order dine-in, takeaway, takeout, with MetricsTypeId
        // 1, 2 and 3, even when a section has no orders.
        var uvm = new List<DaySettlementBusinessMetricsType>();
        uvm.Add(posViewModel);
        uvm.Add(takingsViewModel);
        uvm.Add(takeoutViewModel);

        return uvm;
    }
    #endregion
}
