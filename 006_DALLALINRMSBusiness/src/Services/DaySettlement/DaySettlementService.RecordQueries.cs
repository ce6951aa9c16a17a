/*
 * Reads settlement data for a store: the saved settlement records within a day span, and per-range
 * aggregates of dishes, group coupons, payments, orders, exception amounts and cross-day payments.
 * Each range query takes a DateTimeRange and a byBusinessDate flag that picks whether the bounds
 * apply to PosBusinessDate or to CreatedOn. Most of these queries open their own SqlSugar client
 * through GetInstanceAsync and dispose it when done. Settlement-record reads go through
 * daySettlementBusiness, and the cross-day query runs raw SQL through QueryAppAsync.
 * GetDaySettlementBusinessDataReport runs no SQL of its own here; it combines lists the caller has
 * already fetched, so those lists must be gathered first.
 */
using System.Data;
using SqlSugar;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Common;
using Exception = System.Exception;

namespace DALLALIN.RMS.Business.Services.DaySettlement;

public partial class DaySettlementService : BaseService
{
    /// <summary>
       /// 查询交接班记录
       /// </summary>
       /// <param name="beginDate">交接班时间起始</param>
       /// <param name="endDate">交接班时间结束</param>
       /// <returns></returns>
       public async Task<List<DaySettlementRecordViewModel>> GetDaySettlementInfos(DateTime beginDate, DateTime endDate)
       {
           // Starts as an empty list so that a null or empty query result still returns an empty
           // list rather than null.
           var posDaySettlementInfos = new List<DaySettlementRecordViewModel>();
           // Both bounds are replaced with DateTime values parsed back from the strings that
           // ToDateMinString and ToDateMaxString produce, so the CreatedOn filter compares against
           // those values and not the raw arguments.
           beginDate = TryConvertUtil.ToDateTime(beginDate.ToDateMinString());
           endDate = TryConvertUtil.ToDateTime(endDate.ToDateMaxString());
   
           // 同时查询主记录和子记录
           var queryValues = await daySettlementBusiness.QueryAsync<PosDaySettlementInfo>(
               x => x.CreatedOn >= beginDate && x.CreatedOn <= endDate 
               && x.StatusCode == 1);

           // The null-conditional guard treats a null result like an empty one and skips all the
           // parent linking.
           if (queryValues?.Count > 0)
           {
               posDaySettlementInfos = queryValues.Select(DaySettlementRecordViewModel.FromData).ToList();
    
               // The descending sort matters: GroupBy keeps source order, so the first item in
               // each day's group is that day's latest record.
               posDaySettlementInfos = posDaySettlementInfos.OrderByDescending(x => x.CreatedOn).ToList();
    
               // Records are bucketed by the calendar date of CreatedOn. A record at 23:59 and one
               // at 00:01 land in different groups.
               var parentDays = posDaySettlementInfos.GroupBy(t => t.CreatedOn.Date)
                   .ToDictionary(x => x.Key, y => y.ToList());
               foreach (var t in parentDays.Keys)
               {
                   // Each group is non-empty, so FirstOrDefault never yields null here. The latest
                   // record of the day becomes that day's parent.
                   var parentId = parentDays[t].FirstOrDefault().DaySettlementId;
                   foreach (var model in parentDays[t])
                   {
                       // The parent keeps ParentDaySettlementId unset. For records at 20:00, 14:00
                       // and 09:00 on one day, the 14:00 and 09:00 rows get the 20:00 row's id.
                       if (model.DaySettlementId != parentId)
                       {
                           model.ParentDaySettlementId = parentId;
                       }
                   }
               }
           }
    
           return posDaySettlementInfos;
       }

    /// <summary>
    /// 获取营业数据统计
    /// </summary>
    /// <param name="orderRecords"></param>
    /// <param name="promoRecords"></param>
    /// <param name="businessDayCount"></param>
    /// <param name="exceptionSum"></param>
    /// <returns></returns>
    public async Task<DaySettlementBusinessDataViewModel> GetDaySettlementBusinessDataReport(
        List<DaySettlementOrderRecord> orderRecords,
        List<DaySettlementPromoRecord> promoRecords,
        int businessDayCount,
        List<DaySettlementExceptionRecord> exceptionSum)
    {
        // orderRecords must not be null because GroupBy would throw. An empty list yields no
        // source statistics and a summary of zeros, since Sum over nothing is 0.
        var result = new DaySettlementBusinessDataViewModel();
        //总金额统计
        var orderSourceStatistics = orderRecords.GroupBy(x => x.TakeType)
            .Select(x => DaySettlementOrderSourceStatistics.FromOrderData(x.ToList()))
            .ToList();

        result.OrderSourceStatistics = orderSourceStatistics;
        // The summary totals come from the per-TakeType statistics, not from the raw records, so
        // they match whatever FromOrderData computes for each source.
        result.Summary = new DaySettlementBusinessSummaryViewModel
        {
            OriginAmount = orderSourceStatistics.Sum(x => x.OriginAmount),
            PromoAmount = orderSourceStatistics.Sum(x => x.PromoAmount),
            IncomeAmount = orderSourceStatistics.Sum(x => x.IncomeAmount),
            OrderCount = orderSourceStatistics.Sum(x => x.OrderCount),
        };

        //获取优惠统计信息
        result.BusinessPromo = await GetDaySettlementBusinessPromo(promoRecords);
        
        //获取营业指标
        result.BusinessMetricsTypes = await GetDaySettlementBusinessMetricsType(businessDayCount, orderRecords);

        //统计异常数据
        result.BusinessExceptions = await GetDaySettlementBusinessException(exceptionSum);

        return result;
    }

    /// <summary>
       /// 查询交接班营业数据
       /// </summary>
       /// <param name="dateTimeRange"></param>
       /// <param name="byBusinessDate"></param>
       /// <returns></returns>
       public async Task<List<DaySettlementDishRecord>> GetDaySettlementDishRecords(DateTimeRange dateTimeRange,
           bool byBusinessDate)
       {
            List<DaySettlementDishRecord> viewModel = new List<DaySettlementDishRecord>();
            using (var db=await GetInstanceAsync())
            {
                 // Because the Where tests order columns, dish rows with no matching order fail
                 // those comparisons and drop out. In practice the order join then behaves like an
                 // inner join.
                 var q = db.Queryable<PosOrderDishInfo>()
                .LeftJoin<PosOrderInfo>((d,o) =>d.OrderId == o.OrderId)
                .LeftJoin<PosCommodityInfo>((d,o,c)=> d.CommodityId == c.CommodityId)
                .LeftJoin<PosCommodityCategoryInfo>((d,o,c,cc)=> c.CategoryId == cc.CategoryId)
                .Where((d, o, c,cc)=>(byBusinessDate && o.PosBusinessDate >= dateTimeRange.StartDateStr
                        && o.PosBusinessDate <= dateTimeRange.EndDateStr
                        || (!byBusinessDate && o.CreatedOn >= dateTimeRange.StartDateStr
                            && o.CreatedOn <= dateTimeRange.EndDateStr))
                    && d.StatusCode == 1 && o.StatusCode == 1 && o.UserId != null && o.UserId != ""
                    && o.OrderStatus == (int) OrderStatus.Done
                    && o.PayStatus == (int) PayStatus.Paid)
                .GroupBy((d,o,c,cc)=> c.CommodityId)
                .Select((d, o, c,cc)=> new DaySettlementDishRecord
                {
                    CommodityId = c.CommodityId,
                    CommodityName = c.CommodityName,
                    CommodityUnit = c.CommodityUnit,
                    SalesCount = SqlFunc.AggregateSum(d.CommodityQty),

                    PosCommodityCategoryId = c.CategoryId,
                    OriginalAmount = SqlFunc.AggregateSum(d.CommodityPrice
                        * d.CommodityQty * d.CommodityDiscount),

                    PosCommodityCategoryName = SqlFunc.AggregateMin(cc.CategoryName)
                });
               // The query runs inside the using block so the client stays open until the results
               // are read.
               viewModel =  await q.ToListAsync();
            }
           
           return viewModel;
       }

    /// <summary>
    /// 查询当前营业日组合优惠信息
    /// </summary>
    /// <param name="dateTimeRange"></param>
    /// <param name="byBusinessDate"></param>
    /// <returns></returns>
    public async Task<List<DaySettlementGroupCouponRecord>>
        GetDaySettlementGroupCouponRecord(DateTimeRange dateTimeRange, bool byBusinessDate)
    {
        List<DaySettlementGroupCouponRecord> viewModel = new List<DaySettlementGroupCouponRecord>();
        using (var dbClient=await GetInstanceAsync())
        {
            // The coupon type is checked in the join and again in the Where. Coupon records with
            // no matching group coupon have a NULL type, fail the Where and are dropped.
            var q = dbClient.Queryable<PosCouponRecordInfo>()
                .LeftJoin<PosCouponInfo>((r,c)=> r.CouponId == c.CouponId && c.CouponTypeCode == (int)CouponTypeEnum.GroupCoupon)
                .Where((r,c) => (byBusinessDate && r.PosBusinessDate >= dateTimeRange.StartDateStr
                      && r.PosBusinessDate <= dateTimeRange.EndDateStr
                      || (!byBusinessDate && r.CreatedOn >= dateTimeRange.StartDateStr
                         && r.CreatedOn <= dateTimeRange.EndDateStr))
                      &&r.StatusCode == (int)StatusCodeEnum.Avaliable
                      && c.CouponTypeCode == (int)CouponTypeEnum.GroupCoupon)
                .GroupBy((r,c) => r.CouponId)
                .Select((r,c) => new DaySettlementGroupCouponRecord
                {
                    CouponID = r.CouponId,
                    CouponCode = SqlFunc.AggregateMin(r.CouponCode),
                    CouponUsedCount = SqlFunc.AggregateCount(r.CouponId),

                    CouponName = SqlFunc.AggregateMin(c.CouponName),
                    CouponValue = SqlFunc.AggregateSum(r.CouponPrice),

                    CouponMaxUsedCount = SqlFunc.AggregateMin(c.CouponLimitCount),
                    CouponSalePrice = SqlFunc.AggregateMin(c.CouponSaleAmount),
                });

           viewModel = await q.ToListAsync();
        }
        
        return viewModel;
    }

    /// <summary>
       /// 查询交接班营业数据
       /// </summary>
       /// <param name="dateTimeRange"></param>
       /// <param name="byBusinessDate"></param>
       /// <returns></returns>
       public async Task<List<DaySettlementExceptionRecord>> GetDaySettlementExceptionRecords(
           DateTimeRange dateTimeRange, bool byBusinessDate)
       {
           using var client = await GetInstanceAsync();
           // Both branches build the same join and filters and differ only in the date column.
           // Unlike the order and dish queries, this one keeps every order status except Cancel
           // rather than requiring Done.
           var query = byBusinessDate
               ? client.Queryable<PosOrderInfo, PosReceiveDetailsInfo>((o, rd) => new JoinQueryInfos(
                           JoinType.Left, o.OrderId == rd.OrderId))
                   .Where(
                       (o, rd) => o.PosBusinessDate >= dateTimeRange.StartDateStr
                                  && o.PosBusinessDate <= dateTimeRange.EndDateStr
                                  && o.StatusCode == 1
                                  && o.PayStatus == (int) PayStatus.Paid
                                  && o.UserId != "" && o.UserId != null
                                  && o.OrderStatus != (int) OrderStatus.Cancel)
               : client.Queryable<PosOrderInfo, PosReceiveDetailsInfo>((o, rd) => new JoinQueryInfos(
                           JoinType.Left, o.OrderId == rd.OrderId))
                   .Where(
                       (o, rd) => o.CreatedOn >= dateTimeRange.StartDateStr
                                  && o.CreatedOn <= dateTimeRange.EndDateStr
                                  && o.StatusCode == 1
                                  && o.PayStatus == (int) PayStatus.Paid
                                  && o.UserId != "" && o.UserId != null
                                  && o.OrderStatus != (int) OrderStatus.Cancel);

           // Grouping by order source and receive type gives one row per source and payment-method
           // pair. An order without receive rows falls into a NULL ReceiveType group because of
           // the left join.
           var q = query.GroupBy((o, rd) => new {o.TakeType, rd.ReceiveType})
               .Select((o, rd) => new DaySettlementExceptionRecord
               {
                   ExceptionType = o.TakeType,
                   PayMethod = rd.ReceiveType,
                   //涉及金额
                   TotalOrderAmount = SqlFunc.AggregateSum(o.TotalDiscountPromoAmount
                       + o.PromoGiftAmount + o.PromoDiscountAmount
                       + o.PromoCouponAmount + o.PromoMarketCouponAmount
                       - o.GiftCardAmount - o.BalanceAmount),
                   //单据数量
                   OrderCount = SqlFunc.AggregateDistinctCount(o.OrderId)
               });

           var queryResult = await q.ToListAsync();

           // The display strings are filled in after the query, because the format string and
           // ToString calls are applied in memory and not translated to SQL.
           queryResult.ForEach(item =>
           {
               item.TotalOrderAmountStr = item.TotalOrderAmount.ToString(AmountUtils.DecimalExpressionThreeDigits);
               item.OrderCountStr = item.OrderCount.ToString();
           });

           return queryResult;
       }

    /// <summary>
    /// 获取最新交接班记录
    /// </summary>
    /// <returns></returns>
    public async Task<PosDaySettlementInfo?> GetLastDaySettlementResult()
    {
        // ConfigureAwait(false) lets the continuation run without returning to the caller's
        // synchronization context. The result is null when the business layer finds no record.
        return await daySettlementBusiness.GetLastDaySettlementResult().ConfigureAwait(false);
 }

    /// <summary>
    /// 查询当前营业日支付方式信息
    /// </summary>
    /// <param name="dateTimeRange"></param>
    /// <param name="byBusinessDate"></param>
    /// <returns></returns>
    public async Task<List<DaySettlementPayRecord>> GetDaySettlementPayRecord(DateTimeRange dateTimeRange, bool byBusinessDate)
    {
        var daySettlementPayRecords = new List<DaySettlementPayRecord>();
        using var client = await GetInstanceAsync();

        // Only successful trades with StatusCode 1 are counted, and the date filter applies to the
        // receive rows' own PosBusinessDate or CreatedOn, not to their orders.
        var q = client.Queryable<PosReceiveDetailsInfo>()
            .Where(r => (byBusinessDate && r.PosBusinessDate >= dateTimeRange.StartDateStr
                      && r.PosBusinessDate <= dateTimeRange.EndDateStr
                      || (!byBusinessDate && r.CreatedOn >= dateTimeRange.StartDateStr
                         && r.CreatedOn <= dateTimeRange.EndDateStr))
                      && r.StatusCode == 1 && r.TradeStatus == (int)TradeStatus.TradeSuccess)
            .GroupBy(r => r.ReceiveType)
            .Select(r => new DaySettlementPayRecord
            {
                //交易账号 
                PayStatus = 0,
                PayMethod = r.ReceiveType,

                //单据数量
                OrderCount = SqlFunc.AggregateCount(r.ReceiveId),
                //涉及金额
                TotalOrderAmount = SqlFunc.AggregateSum(r.ReceiveAmount),
            });

        daySettlementPayRecords = await q.ToListAsync();

        return daySettlementPayRecords;
    }

    /// <summary>
    /// Returns per-source order totals in the DaySettlementOrderRecord type that
    /// GetDaySettlementBusinessDataReport takes as input.
    /// </summary>
    public async Task<List<DaySettlementOrderRecord>> GetDaySettlementOrderRecord(
        DateTimeRange dateTimeRange, bool byBusinessDate)
    {
        var daySettlementOrderRecords = new List<DaySettlementOrderRecord>();
        using var client = await this.GetInstanceAsync();

        // Only orders that are Done, Paid, have StatusCode 1 and a non-empty UserId are counted,
        // the same order filter the dish query uses.
        var q = client.Queryable<PosOrderInfo>()
            .Where(o => (byBusinessDate && o.PosBusinessDate >= dateTimeRange.StartDateStr
                      && o.PosBusinessDate <= dateTimeRange.EndDateStr
                      || (!byBusinessDate && o.CreatedOn >= dateTimeRange.StartDateStr
                         && o.CreatedOn <= dateTimeRange.EndDateStr))
                      &&o.StatusCode == 1 && o.OrderStatus == (int)OrderStatus.Done 
                      && o.PayStatus == (int)PayStatus.Paid && o.UserId != "" && o.UserId != null)
            .GroupBy(o => o.TakeType)
            .Select(o => new DaySettlementOrderRecord
            {
                //订单来源
                OrderSource = o.TakeType,
                //食物折扣金额
                ProductDiscountAmount = SqlFunc.AggregateSum(o.TotelGoodsDiscountAmount),
                //订单总值:订单应收金额总和
                TotalOrderAmount = SqlFunc.AggregateSum(o.OrderAmount),
                //活动优惠
                CampaignDiscountAmount = SqlFunc.AggregateSum(o.PromoDiscountAmount),
                //活动赠送金额
                PromoGiftAmount = SqlFunc.AggregateSum(o.PromoGiftAmount),
                //优惠劵金额
                CouponAmount = SqlFunc.AggregateSum(o.PromoCouponAmount),
                MarketCouponAmount = SqlFunc.AggregateSum(o.PromoMarketCouponAmount),
                MemberFriendlyAmount = SqlFunc.AggregateSum(o.MemberFriendlyAmount),
                //积分优惠金额
                IntegralAmount = SqlFunc.AggregateSum(o.IntegralAmount),
                //手动改价金额
                PriceChangeAmount = SqlFunc.AggregateSum(o.PriceChangeAmount)
            });

        daySettlementOrderRecords = await q.ToListAsync();

        return daySettlementOrderRecords;
    }

    public async Task<List<DaySettlementCrossDayRepaymentRecord>> GetDaySettlementCrossDayRepaymentRecord(
        DateTimeRange dateTimeRange, bool byBusinessDate)
    {
        var daySettlementCrossDayRepaymentRecords = new List<DaySettlementCrossDayRepaymentRecord>();

        // The only text joined into the SQL is one of two fixed filter fragments. The date bounds
        // travel as the @StartDateStr and @EndDateStr parameters.
        var SQL = $@"
            SELECT 
                og.PosBusinessDate AS OrderPlacementTime, 
                poi.CreatedOn AS PaymentTime, 
                og.OrderIndex AS OrderNumber, 
                poi.ReceiveAmount AS Amount
            FROM 
                pos_order_info og
            LEFT JOIN 
                pos_receive_details_info poi ON og.OrderId = poi.OrderId
            WHERE 
                " + (byBusinessDate
                    ? "og.PosBusinessDate >= @StartDateStr AND og.PosBusinessDate <= @EndDateStr"
                    : "og.CreatedOn >= @StartDateStr AND og.CreatedOn <= @EndDateStr"
                ) + @"
                AND DATE_FORMAT(poi.CreatedOn, '%Y-%m-%d') > DATE_FORMAT(og.PosBusinessDate, '%Y-%m-%d')
            ";

        // The anonymous object's property names StartDateStr and EndDateStr must match the @
        // placeholders in the SQL for the parameters to bind.
        daySettlementCrossDayRepaymentRecords = await QueryAppAsync<DaySettlementCrossDayRepaymentRecord>(SQL, new
        {
            dateTimeRange.StartDateStr,
            dateTimeRange.EndDateStr
        });

        return daySettlementCrossDayRepaymentRecords;
    }
}
