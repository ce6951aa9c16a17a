/*
 * Queries shift handover records and turns order, promotion and exception summaries into the
 * handover report data. GetStoreStaffOpenHandoversAsync builds a filter expression step by step,
 * querying either open handovers or closed ones within a business-date range, optionally for one
 * operator. GetHandoverListAsync loads every open handover and passes each one to
 * GetResultViewByHandoverAsync in turn. BuildHandoverBusinessDataAsync combines per-order totals
 * with the results of the promotion, metrics and exception helpers. GetHandoverBusinessException
 * sorts exception rows into buckets by type and joins the buckets back into one list ordered by
 * type.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.Common;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace DALLALIN.RMS.Business.Services.Handover
{
    /// <summary>
    /// 交接班服务类
    /// 负责处理收银员交接班相关的业务逻辑，包括交接班的开启、关闭、清账等操作
    /// </summary>
    public partial class HandoverService : BaseService
    {
        #region 交接班管理
        /// <summary>
        /// 获取门店下店员的交班单（营业中或指定日期内已关闭）
        /// </summary>
        public async Task<List<PosHandoverInfo>> GetStoreStaffOpenHandoversAsync(DateTime beginDate, DateTime endDate, long staffId, bool isCloseStatus)
        {
            // A new HandoverBusiness is created here for the query, whereas GetHandoverListAsync
            // uses the handoverBusiness field.
            var business = new HandoverBusiness();
            // Both branches keep this StatusCode == 1 condition; each later And call narrows it
            // further, so every condition must hold for a record to match.
            Expression<Func<PosHandoverInfo, bool>> expr = x => x.StatusCode == 1;
            if (isCloseStatus)
            {
                // Both date bounds are inclusive, so passing the same value as beginDate and
                // endDate matches handovers whose BusinessDate equals that value exactly.
                expr = expr.And(x => x.IsClose == 1 && x.BusinessDate >= beginDate && x.BusinessDate <= endDate);
                // A staffId of 0 or less adds no operator condition, so handovers from every
                // operator are returned.
                if (staffId > 0)
                {
                    expr = expr.And(x => x.OpenHandoverOperatorId == staffId);
                }
            }
            else
            {
                // In the open branch beginDate and endDate are not used; every open handover
                // matches, whatever its business date.
                expr = expr.And(x => x.IsClose == 0);
                if (staffId > 0)
                {
                    expr = expr.And(x => x.OpenHandoverOperatorId == staffId);
                }
            }
            // The combined expression is handed to QueryAsync as a single predicate.
            var lis = await business.QueryAsync(expr);
            // Sorting happens on the returned list, newest BusinessDate first.
            return lis.OrderByDescending(x => x.BusinessDate).ToList();
        }

        /// <summary>
        /// 获取门店的在营业中的交班单
        /// </summary>
        /// <param name="isNetOk">true为请求卡夫卡</param>
        public async Task<List<PosHandoverInfo>> GetHandoverListAsync(bool isNetOk)
        {
            // Uses the same criteria as the open branch of GetStoreStaffOpenHandoversAsync with no
            // operator filter.
            var posList = await handoverBusiness.QueryAsync(x => x.StatusCode == 1 && x.IsClose == 0);
            foreach (var pos in posList)
            {
                // Calls are awaited one after another, not in parallel; isNetOk is passed through
                // unchanged, the third argument is always true, and any return value is discarded.
                await GetResultViewByHandoverAsync(pos, isNetOk, true);
            }
            return posList ?? [];
        }

        #endregion

        #region 交接班清账

        /// <summary>
        /// 构建交班账目返回值
        /// </summary>
        /// <param name="orderSum">订单汇总列表</param>
        /// <param name="promoSum">促销汇总列表</param>
        /// <param name="businessDayCount">总营业日统计</param>
        /// <param name="exceptionSum">异常汇总列表</param>
        /// <returns>交班账目数据</returns>
        private async Task<HandoverBusinessDataViewModel> BuildHandoverBusinessDataAsync(List<HandoverConsumptionViewModel> orderSum, List<HandoverPromoViewModel> promoSum, int businessDayCount, List<HandoverExceptionViewModel> exceptionSum)
        {
            #region 构建返回值
            // OrderSourceStatistics gets one entry per distinct OrderSource; for example, two
            // orders from the same source with PeopleCount 2 and 3 and ActualAmount 10 and 20 give
            // OrderCount 2, PeopleCount 5 and IncomeAmount 30. The summary's IncomeAmount also
            // sums ActualAmount, not OriginAmount minus PromoAmount. The three helper calls run
            // one after another, in the order they are written.
            var viewModel = new HandoverBusinessDataViewModel()
            {
                OrderSourceStatistics = orderSum.GroupBy(x => x.OrderSource).Select(x => new HandoverOrderSourceStatistics() { OrderSource = x.Key, OrderCount = x.Count(), PeopleCount = x.Sum(y => y.PeopleCount), IncomeAmount = x.Sum(y => y.ActualAmount) }).ToList(),
                Summary = new HandoverBusinessSummaryViewModel()
                {
                    OriginAmount = orderSum.Sum(x => x.OriginAmount),
                    PromoAmount = orderSum.Sum(x => x.PromoAmount),
                    IncomeAmount = orderSum.Sum(x => x.ActualAmount),
                    OrderCount = orderSum.Count,
                    PeopleCount = orderSum.Sum(x => x.PeopleCount)
                },
                BusinessPromo = await GetHandoverBusinessPromo(promoSum),
                BusinessMetricsTypes = await GetHandoverBusinessMetricsType(businessDayCount, orderSum),
                BusinessExceptions = await GetHandoverBusinessException(exceptionSum)
            };

            // With an empty orderSum, the statistics list is empty and every summary total is
            // zero; the helper results still depend on promoSum, businessDayCount and
            // exceptionSum.
            return viewModel;
            #endregion
        }

        /// <summary>
        /// 查询门店业务异常数据
        /// </summary>
        /// <param name="exceptionSum">异常汇总列表</param>
        /// <returns>门店业务异常列表</returns>
        private async Task<List<HandoverBusinessException>> GetHandoverBusinessException(List<HandoverExceptionViewModel> exceptionSum)
        {
            #region 门店业务异常统计

            // There are eight buckets, one for each exception type from 1 to 8; filling them
            // separately groups the final list by type.
            var sendList = new List<HandoverBusinessException>();
            var phoneSendList = new List<HandoverBusinessException>();
            var businessList = new List<HandoverBusinessException>();
            var airFareList = new List<HandoverBusinessException>();
            var refundList = new List<HandoverBusinessException>();
            var lessSendList = new List<HandoverBusinessException>();
            var outList = new List<HandoverBusinessException>();
            var scanFaceQrList = new List<HandoverBusinessException>();

            // A null exceptionSum throws when the loop starts; an empty one produces an empty
            // result.
            foreach (var item in exceptionSum)
            {
                // An ExceptionType outside 1 to 8 matches no branch, so that row is left out of
                // the result.
                if (item.ExceptionType == 1)
                {
                    // Each branch builds the same shape: ExceptionReason receives the numeric
                    // ExceptionType, OrderTypeName receives OrderType, and the other fields are
                    // copied across under the same names.
                    sendList.Add(new HandoverBusinessException
                    {
                        CreatedDate = item.CreatedDate,
                        DistributionDistance = item.DistributionDistance,
                        IdValue = item.IdValue,
                        OrderPicture = item.OrderPicture,
                        ExceptionReason = item.ExceptionType,
                        ExceptionSource = item.ExceptionSource,
                        OrderNo = item.OrderNo,
                        OrderTypeName = item.OrderType,
                        Remark = item.Remark
                    });
                }
                else if (item.ExceptionType == 2)
                {
                    // Type 2 rows go to the second bucket and are copied exactly as type 1 rows
                    // are.
                    phoneSendList.Add(new HandoverBusinessException
                    {
                        CreatedDate = item.CreatedDate,
                        DistributionDistance = item.DistributionDistance,
                        IdValue = item.IdValue,
                        OrderPicture = item.OrderPicture,
                        ExceptionReason = item.ExceptionType,
                        ExceptionSource = item.ExceptionSource,
                        OrderNo = item.OrderNo,
                        OrderTypeName = item.OrderType,
                        Remark = item.Remark
                    });
                }
                else if (item.ExceptionType == 3)
                {
                    businessList.Add(new HandoverBusinessException
                    {
                        CreatedDate = item.CreatedDate,
                        DistributionDistance = item.DistributionDistance,
                        IdValue = item.IdValue,
                        OrderPicture = item.OrderPicture,
                        ExceptionReason = item.ExceptionType,
                        ExceptionSource = item.ExceptionSource,
                        OrderNo = item.OrderNo,
                        OrderTypeName = item.OrderType,
                        Remark = item.Remark
                    });
                }
                else if (item.ExceptionType == 4)
                {
                    airFareList.Add(new HandoverBusinessException
                    {
                        CreatedDate = item.CreatedDate,
                        DistributionDistance = item.DistributionDistance,
                        IdValue = item.IdValue,
                        OrderPicture = item.OrderPicture,
                        ExceptionReason = item.ExceptionType,
                        ExceptionSource = item.ExceptionSource,
                        OrderNo = item.OrderNo,
                        OrderTypeName = item.OrderType,
                        Remark = item.Remark
                    });
                }
                else if (item.ExceptionType == 5)
                {
                    // Type 5 rows fill the fifth bucket; the only difference between the branches
                    // is which list they append to.
                    refundList.Add(new HandoverBusinessException
                    {
                        CreatedDate = item.CreatedDate,
                        DistributionDistance = item.DistributionDistance,
                        IdValue = item.IdValue,
                        OrderPicture = item.OrderPicture,
                        ExceptionReason = item.ExceptionType,
                        ExceptionSource = item.ExceptionSource,
                        OrderNo = item.OrderNo,
                        OrderTypeName = item.OrderType,
                        Remark = item.Remark
                    });
                }
                else if (item.ExceptionType == 6)
                {
                    lessSendList.Add(new HandoverBusinessException
                    {
                        CreatedDate = item.CreatedDate,
                        DistributionDistance = item.DistributionDistance,
                        IdValue = item.IdValue,
                        OrderPicture = item.OrderPicture,
                        ExceptionReason = item.ExceptionType,
                        ExceptionSource = item.ExceptionSource,
                        OrderNo = item.OrderNo,
                        OrderTypeName = item.OrderType,
                        Remark = item.Remark
                    });
                }
                else if (item.ExceptionType == 7)
                {
                    outList.Add(new HandoverBusinessException
                    {
                        CreatedDate = item.CreatedDate,
                        DistributionDistance = item.DistributionDistance,
                        IdValue = item.IdValue,
                        OrderPicture = item.OrderPicture,
                        ExceptionReason = item.ExceptionType,
                        ExceptionSource = item.ExceptionSource,
                        OrderNo = item.OrderNo,
                        OrderTypeName = item.OrderType,
                        Remark = item.Remark
                    });
                }
                else if (item.ExceptionType == 8)
                {
                    // Type 8 is the last type the loop handles; rows of this type appear at the
                    // end of the combined list.
                    scanFaceQrList.Add(new HandoverBusinessException
                    {
                        CreatedDate = item.CreatedDate,
                        DistributionDistance = item.DistributionDistance,
                        IdValue = item.IdValue,
                        OrderPicture = item.OrderPicture,
                        ExceptionReason = item.ExceptionType,
                        ExceptionSource = item.ExceptionSource,
                        OrderNo = item.OrderNo,
                        OrderTypeName =item.OrderType,
                        Remark =item.Remark
                    });
                }
            }
            // Union returns the first bucket's items, then each later bucket's items in order, so
            // the result runs from type 1 to type 8 and keeps input order within each type. Union
            // also drops any item that its default equality comparer considers equal to one
            // already returned.
            var le = sendList.Union(phoneSendList).Union(businessList).Union(airFareList).Union(refundList).Union(lessSendList).Union(outList).Union(scanFaceQrList);
            // ToList evaluates the chained Union into the list that the method returns.
            return le.ToList();
            #endregion
        }

        #endregion
    }
}
