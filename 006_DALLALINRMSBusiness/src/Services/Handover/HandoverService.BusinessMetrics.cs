/*
 * Builds the handover business metrics from the shift's order summaries as three groups, returned
 * as dine-in (id 1), takeaway (id 2) and delivery (id 3). Dine-in orders are picked by table code,
 * and their opening, turnover and seating rates are measured against the cached table list and the
 * number of business days. Takeaway and delivery orders are picked by OrderHelper predicates.
 * Every group gets the shared MetricsDetail rows, and delivery also gets an all-orders subgroup
 * followed by one subgroup per order source.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using Infrastructure.Caching;
using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.Business.Services.Handover;

public partial class HandoverService : BaseService, IHandoverService
{
    /// <summary>
    /// orderSum is filtered three separate times, so an order that matches more than one predicate
    /// is counted in each group it matches.
    /// </summary>
    private async Task<List<HandoverBusinessMetricsType>> GetBusinessMetricsTypeListAsync(List<HandoverConsumptionViewModel> orderSum, int businessDayCount)
    {
        handoverBusiness.GetDb();

        var results = new List<HandoverBusinessMetricsType>();

        #region 堂食

        var commonMetricsType = new HandoverBusinessMetricsType
        {
            MetricsTypeName = "堂食",
            MetricsTypeId = 1,
            Detials = new(),
            TakeTypeList = new()
        };

        //1、取出堂食的订单
        var commonOrderlist = orderSum.Where(a => DiningTableDictionary.HasCommonShopCart(a.TableCode)).ToList();

        //2、计算所需信息
        var tableOpenCount = commonOrderlist.Sum(a => a.CunstomerCount); //开台次数
        var commonBillCount = commonOrderlist.Sum(a => a.BillCount);//堂食订单笔数
        var customerCount = commonOrderlist.Sum(a => a.PeopleCounts);//就餐人数

        // The table count is read from DataCache.Instance.Tables when the call runs.
        var bridiningTables = DataCache.Instance.Tables;
        // Cast to decimal so the rate divisions below use decimal arithmetic, not integer
        // division.
        var tableCount = (decimal)bridiningTables.Count;//桌台数
        var bridiningTablesCountSum = (decimal)bridiningTables.Sum(a => a.BiDiningTableInfoCount);// 真实桌台数

        //计算开台率  开台次数/（桌台数*天数）
        var tableOpenRate = tableCount == 0 || businessDayCount <= 0 ? 0 : ((decimal)tableOpenCount / (tableCount * businessDayCount) * 100).ToFixed(2);
        // Zero tables or a non-positive day count already give 0 above, and this line also turns a
        // negative result into 0. Example: 30 openings with 20 tables over 2 days gives 30 / 40 *
        // 100 = 75.00.
        tableOpenRate = tableOpenRate > 0 ? tableOpenRate : 0;
        var tableOpenRateFormula = $"开台率{tableOpenRate}%={businessDayCount}天堂食累计开台{tableOpenCount}次 / (门店桌台数{tableCount}*{businessDayCount})";
        //计算翻台率 （订单笔数-桌台数）/（桌台数*天数）此处未考虑餐次
        var tableTurnoverRate = tableCount == 0 || businessDayCount <= 0 ? 0 : (((decimal)commonBillCount - tableCount * businessDayCount) / (tableCount * businessDayCount) * 100).ToFixed(2);
        // Turnover counts only bills beyond one per table per day. Example: 60 bills with 20
        // tables over 2 days gives (60 - 40) / 40 * 100 = 50.00, while 30 bills gives -25, which
        // becomes 0.
        tableTurnoverRate = tableTurnoverRate > 0 ? tableTurnoverRate : 0;
        var tableTurnoverFormula = $"翻台率{tableTurnoverRate}%=({businessDayCount}天堂食开台并结账{commonBillCount}次-门店桌台数{tableCount}*{businessDayCount}) / (门店总桌台数{tableCount}*{businessDayCount})";
        //计算上座率（就餐人数/（桌台数*天数））此处未考虑餐次
        var seatingRate = tableCount == 0 || businessDayCount <= 0 ? 0 : ((decimal)customerCount / (tableCount * businessDayCount) * 100).ToFixed(2);
        // Example: 100 diners at 20 tables over 2 days gives 100 / 40 * 100 = 250.00, so this rate
        // can go above 100.
        seatingRate = seatingRate > 0 ? seatingRate : 0;
        var seatingRateFormula = $"上座率{seatingRate}%=({businessDayCount}天堂食累计就餐人数{customerCount}人 / (门店桌台数{tableCount}*{businessDayCount})";
        //计算平均就餐时长 未考虑餐次
        customerCount = customerCount <= 0 ? 1 : customerCount;
        // Only orders with a positive dining duration are counted here, and this same count is
        // what the dine-in open-count detail reports below.
        var diningSum = commonOrderlist.Where(a => a.DiningDuration > 0).Count();
        var diningTimeSum = commonOrderlist.Sum(a => a.DiningDuration);
        // Average = total duration / orders that have a duration, and the divisor falls back to 1
        // so it is never zero. Example: durations 30, 0 and 60 give 90 / 2 = 45.
        var avgDiningTime = diningTimeSum / (diningSum <= 0 ? 1 : diningSum);

        //3、计算要输出的数据
        commonMetricsType.Detials.AddRange(MetricsDetail(commonOrderlist));

        // These five dine-in details come after the shared MetricsDetail rows, always in this
        // order.
        commonMetricsType.Detials.Add(new HandoverBusinessMetricsDetial
        {
            MetricsName = "堂食开台次数",
            MetricsData = diningSum.ToString(),
            Value = diningSum,
            MetricsType = MetricsTypeEnum.CommonOpenCount
        });

        commonMetricsType.Detials.Add(new HandoverBusinessMetricsDetial
        {
            MetricsName = "平均就餐时长",
            MetricsData = avgDiningTime.MinToDayHourMin(true),
            Value = avgDiningTime,
            MetricsType = MetricsTypeEnum.DiningTimeAvg
        });

        commonMetricsType.Detials.Add(new HandoverBusinessMetricsDetial
        {
            MetricsName = "开台率",
            MetricsData = tableOpenRate.DecimalToStr() + "%",
            Value = tableOpenRate,
            MetricsDesc = tableOpenRateFormula,
            MetricsType = MetricsTypeEnum.OpenCountRate
        });

        commonMetricsType.Detials.Add(new HandoverBusinessMetricsDetial
        {
            MetricsName = "翻台率",
            MetricsData = tableTurnoverRate.DecimalToStr() + "%",
            Value = tableTurnoverRate,
            MetricsDesc = tableTurnoverFormula,
            MetricsType = MetricsTypeEnum.TablePlaceRate
        });

        commonMetricsType.Detials.Add(new HandoverBusinessMetricsDetial
        {
            MetricsName = "上座率",
            MetricsData = seatingRate.DecimalToStr() + "%",
            Value = seatingRate,
            MetricsDesc = seatingRateFormula,
            MetricsType = MetricsTypeEnum.SeatingRate
        });

        #endregion 堂食

        #region 外带

        // Takeaway details go straight into Detials, and its TakeTypeList stays empty.
        var takeAwayMetricsType = new HandoverBusinessMetricsType
        {
            MetricsTypeName = "外带",
            MetricsTypeId = 2,
            Detials = new(),
            TakeTypeList = new()
        };

        //2、计算所需信息
        var takeAwayorderlist = orderSum.Where(OrderHelper.OrderTakeAwayIsTable).ToList();

        //3、计算要输出的数据
        takeAwayMetricsType.Detials.AddRange(MetricsDetail(takeAwayorderlist));

        #endregion 外带

        #region 外卖

        var deliveryMetricsType = new HandoverBusinessMetricsType
        {
            MetricsTypeName = "外卖",
            MetricsTypeId = 3,
            Detials = new(),
            TakeTypeList = new()
        };

        // The all-delivery subgroup has id 0 and is added before any per-source subgroup.
        var deliveryMetricsTakeType = new HandoverBusinessMetricsTakeType
        {
            MetricsTakeTypeName = "全部外卖",
            MetricsTakeTypeId = 0,
            Detials = new()
        };

        deliveryMetricsType.TakeTypeList.Add(deliveryMetricsTakeType);

        //2、计算所需信息
        var takeIts = orderSum.Where(a => OrderHelper.OrderDeliveryIsDelivery(a)).ToList();

        deliveryMetricsTakeType.Detials.AddRange(MetricsDetail(takeIts));

        // One subgroup is made for each SourceType found among the delivery orders, so a source
        // with no orders gets no subgroup.
        var deliveryOrderDicList = takeIts
            .GroupBy(a => a.SourceType)
            .ToDictionary(a => a.Key, a => a.ToList());

        //3、计算要输出的数据
        foreach (var item in deliveryOrderDicList)
        {
            // Every per-source subgroup gets id 1, so they differ only by the description of their
            // source.
            var itm = new HandoverBusinessMetricsTakeType
            {
                MetricsTakeTypeName = item.Key.GetDescription(),
                MetricsTakeTypeId = 1,
                Detials = new(),
            };
            deliveryMetricsType.TakeTypeList.Add(itm);
            itm.Detials.AddRange(MetricsDetail(item.Value));
        }

        #endregion 外卖

        // The groups are added in a fixed order: dine-in, then takeaway, then delivery.
        results.Add(commonMetricsType);
        results.Add(takeAwayMetricsType);
        results.Add(deliveryMetricsType);

        return results;
    }
}
