/*
 * Builds shift-handover statistics for a store from remote handover data and from cached payment
 * confirmations. Most public methods follow one path: validate the request with CheckParam, then
 * narrow its time range to shift times. That range comes either from the span
 * GetExportItemShiftAsync returns or from the single shift matching HandoverShiftId. They then
 * fetch rows through RequestHandoverInfoService and filter, group and sum them into view models.
 * Requests are changed through `with` copies, so each step works on a new parameter value instead
 * of the caller's. Payment summaries instead read confirm data from _dataCacheForCalculate and
 * pass it to one of several builders that fill a HandoverPaymentSummary.
 */
using System;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Flurl.Http;
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon.PrintModel.Handover;
using DALLALIN.RMS.BusinessLogicCommon.Utils;
using DALLALIN.RMS.Print;

namespace DALLALIN.RMS.Business.Services.Handover
{
    /// <summary>
    /// 交接班服务（优化后的直接调用模式）
    /// </summary>
    public partial class HandoverService : BaseService
    {
        #region 获取交接班统计(门店)
        /// <summary>
        /// 获取交接班菜品统计
        /// </summary>
        public async Task<List<HandoverDishStatisticsViewModel>> GetDishStatistics(HandoverDishStatisticsRequestParam param)
        {
            // Validation runs before the shift lookup and the statistics request, so neither is
            // made with a parameter CheckParam rejects.
            param.CheckParam();

            // 获取交接班时间段
            var (beginShift, endShift) = await GetExportItemShiftAsync(param);
            // The range runs from beginShift's start to endShift's end, so one statistics request
            // covers every order between those two shift boundaries, not just a single shift.
            param = param with { FirstBeginTime = beginShift.ShiftBeginTime, EndTime = endShift.ShiftEndTime };

            // 获取菜品统计
            var result = await RequestHandoverInfoService.GetDishStatistics(param);
            // A null response gives an empty list. An empty response also ends as an empty list,
            // because GroupBy over no rows yields no groups.
            if (result == null) return new();

            // Rows are grouped by dish name plus spec in parentheses, so each spec of a dish is
            // its own line. For example, "Noodles(Large)" and "Noodles(Small)". A null SpecName
            // concatenates as empty text, giving "Noodles()". Each field is a group sum passed
            // through ToFixed(2). Sorting uses the already converted SaleNum, largest first. For
            // example, counts 1.5 and 2 under one key give SaleNum 3.5.
            return result.GroupBy((r) => r.DishName + "(" + r.SpecName + ")").Select((ar) => new HandoverDishStatisticsViewModel
            {
                Name = ar.Key,
                SaleAmount = ar.Sum(r => r.OriginAmount).ToFixed(2),
                SaleNum = ar.Sum(r => r.DishCount).ToFixed(2),
                SaleIncome = ar.Sum(r => r.IncomeAmount).ToFixed(2),
                PromoAmount = ar.Sum(r => r.PromoAmount).ToFixed(2)
            }).OrderByDescending(r => r.SaleNum).ToList();

        }
        #endregion
        #region 获取交接班菜品退菜汇总信息统计(门店)

        /// <summary>
        /// 获取交接班菜品退菜信息统计(门店)
        /// </summary>
        public async Task<List<HandoverDishReturnSummaryViewModel>> GetReturnDishInfo(HandoverDishStatisticsRequestParam param)
        {
            // Validation comes first, as in GetDishStatistics, so no remote call is made for a
            // rejected request.
            param.CheckParam();

            // 获取交接班时间段
            var (beginShift, endShift) = await GetExportItemShiftAsync(param);
            // Uses the same begin-of-first to end-of-last shift span as the sales statistics, so
            // returns line up with the sales figures for the same period.
            param = param with { FirstBeginTime = beginShift.ShiftBeginTime, EndTime = endShift.ShiftEndTime };

            // 获取菜品退菜统计
            var result = await RequestHandoverInfoService.GetDishStatistics(param);
            // The null-conditional keeps a null response null, which the next line turns into an
            // empty list. Otherwise only rows with at least one returned dish remain.
            result = result?.Where(r => r.ReturnCount > 0).ToList();

            if (result == null) return new();

            // Returns are grouped by DishName alone, unlike sales, so returns of different specs
            // of one dish merge into one row. Sorting is by the converted ReturnNum, descending.
            return result.GroupBy((r) => r.DishName).Select((ar) => new HandoverDishReturnSummaryViewModel
            {
                DishName = ar.Key,
                ReturnAmount = ar.Sum(r => r.ReturnAmount).ToFixed(2),
                ReturnNum = ar.Sum(r => r.ReturnCount).ToFixed(2)
            }).OrderByDescending(r => r.ReturnNum).ToList();
        }
        #endregion
        #region 获取交接班菜品赠送汇总信息统计(门店)

        /// <summary>
        /// 获取交接班菜品赠送汇总信息统计(门店)
        /// </summary>
        public async Task<List<HandoverDishGiveSummaryViewModel>> GetGiftDishInfo(HandoverDishStatisticsRequestParam param)
        {
            // Validation precedes the shift lookup here too.
            param.CheckParam();

            // 获取交接班时间段
            var (beginShift, endShift) = await GetExportItemShiftAsync(param);
            // Gift statistics use the same shift span as sales and returns, so the three lists
            // describe one period.
            param = param with { FirstBeginTime = beginShift.ShiftBeginTime, EndTime = endShift.ShiftEndTime };

            // 获取菜品赠送统计
            var result = await RequestHandoverInfoService.GetDishStatistics(param);
            // Same dish-statistics call as sales, filtered to rows with GiftCount > 0. A null
            // response stays null and becomes an empty list on the next line.
            result = result?.Where(r => r.GiftCount > 0).ToList();
            // An empty filtered list also ends as an empty result, through GroupBy producing no
            // groups.
            if (result == null) return new();

            // Grouped by DishName only, so gifted specs of one dish combine. Rows are ordered by
            // GiveNum, largest first.
            return result.GroupBy((r) => r.DishName).Select((ar) => new HandoverDishGiveSummaryViewModel
            {
                DishName = ar.Key,
                GiveAmount = ar.Sum(r => r.GiftAmount).ToFixed(2),
                GiveNum = ar.Sum(r => r.GiftCount).ToFixed(2)
            }).OrderByDescending(r => r.GiveNum).ToList();

        }
        #endregion
        #region 获取交接班支付统计(门店)
        /// <summary>
        /// 获取交接班支付统计
        /// 返回场景化统计数据，并按固定顺序排列：
        /// 1. 业务支付
        /// 2. 会员支付
        /// 3. 礼品卡支付
        /// 4. 储值支付
        /// 5. 挂账还款
        /// </summary>
        public async Task<List<HandoverPaySceneStatisticsViewModel>> GetPaymentSceneStatistics(HandoverPaymentStatisticsRequestParam param)
        {
            // Validation comes before ApplyShiftRangeAsync, which calls the shift service.
            param.CheckParam();

            //获取一下本地自己门店的交接班数据做对比
            param = await ApplyShiftRangeAsync(param);

            // 获取交接班支付统计
            var result = await RequestHandoverInfoService.GetPaymentSceneStatistics(param);
            // A null response gives an empty list.
            if (result == null) return new();

            // 筛选出有数据的场景，并按指定顺序排序
            var sortedResult = result
                .Where(aa => aa.BusinessPay.IncomeAmount > 0)
                .Union(result.Where(aa => aa.MemberPay.IncomeAmount > 0))
                .Union(result.Where(aa => aa.GiftCardPay.IncomeAmount > 0))
                .Union(result.Where(aa => aa.DepositPay.IncomeAmount > 0))
                .Union(result.Where(aa => aa.CreditRepayment.IncomeAmount > 0))
                .Distinct()
                .ToList();

            // Row order follows the chain of Union calls. Rows with positive business income come
            // first, then rows newly added by member, gift card, deposit and credit repayment
            // income. A row already taken by an earlier scene keeps its first position. For
            // example, rows A (business 10), B (business 0, member 5) and C (all scenes 0) give
            // [A, B]; C is dropped. Union compares with the element type's default equality.
            return sortedResult;
        }

        /// <summary>
        /// The shift is looked up by HandoverShiftId among the shifts returned for this store.
        /// When found, its own begin and end times replace the request's range; otherwise the
        /// request's range is kept.
        /// </summary>
        private async Task<HandoverPaymentStatisticsRequestParam> ApplyShiftRangeAsync(HandoverPaymentStatisticsRequestParam param)
        {
            var beginShift = await RequestHandoverInfoService.GetHandoverShiftInfo(param);
            // FirstOrDefault takes the first shift whose Id equals HandoverShiftId. With no match,
            // currentShift is null and the range is left alone.
            var currentShift = beginShift.FirstOrDefault(aa => aa.Id == param.HandoverShiftId);
            if (currentShift != null)
                param = param with { FirstBeginTime = currentShift.ShiftBeginTime, EndTime = currentShift.ShiftEndTime };
            // The returned value is a new copy only when a shift matched. Otherwise it is the same
            // parameter that came in.
            return param;
        }

        /// <summary>
        /// 便捷方法：获取支付统计
        /// </summary>
        public async Task<(decimal incomeAmount, int quantity)> GetPaymentStatistics(long storeId, DateTime startTime, DateTime endTime)
        {
            // Only store and time range are set here. The handover shift id stays at its default,
            // which matches no shift, so GetPaymentSceneStatistics keeps this time range.
            var param = new HandoverPaymentStatisticsRequestParam(
                storeId: storeId,
                firstBeginTime: startTime,
                endTime: endTime
            );

            // The rows that come back already exclude any row with no positive income in the five
            // scenes, so only those rows reach the aggregation.
            var result = await GetPaymentSceneStatistics(param);
            // AggregatePaymentStatistics reduces the scene rows to the (incomeAmount, quantity)
            // pair returned to the caller.
            return StatisticsAggregationService.AggregatePaymentStatistics(result);
        }
        #endregion
        #region 获取payment支付方式统计(门店)
        /// <summary>
        /// 获取支付方式统计(内部使用)
        /// </summary>
        public async Task<List<HandoverPaymentGridPrintModel>> GetChildrenPayConfirmWithPaymentPattern(HandoverPaymentStatisticsRequestParam param)
        {
            // Validation precedes the shift-range lookup.
            param.CheckParam();

            //获取一下本地自己门店的交接班数据做对比
            param = await ApplyShiftRangeAsync(param);

            var result = await RequestHandoverInfoService.GetPaymentSceneStatistics(param);
            // A null response gives an empty list. Later steps index result only after this check.
            if (result == null) return new();

            // 收集所有支付记录，并设置PatternTypeName
            var allPayments = new List<HandoverPayRecordViewModel>();

            // 直接在每个属性上并联所有支付类型记录
            allPayments = result?.Where(aa => aa.BusinessPay.IncomeAmount > 0).Select(aa => aa.BusinessPay).ToList().Union(result?.Where(aa => aa.MemberPay.IncomeAmount > 0).Select(aa => aa.MemberPay).ToList()).Union(
                result?.Where(aa => aa.GiftCardPay.IncomeAmount > 0).Select(aa => aa.GiftCardPay).ToList()).Union(
                result?.Where(aa => aa.DepositPay.IncomeAmount > 0).Select(aa => aa.DepositPay).ToList()).Union(
                result?.Where(aa => aa.CreditRepayment.IncomeAmount > 0).Select(aa => aa.CreditRepayment).ToList()
                ).ToList();

            //把对应的pay都映射一下patten,以patternId为key
            var allPatterns = await RequestHandoverInfoService.GetHandoverPaymentPatternInfo(param);

            // 将 PatternName 赋到所有 payment 元素
            foreach (var item in allPayments)
            {
                // The pattern is found by matching PaymentPatternId to the record's
                // PaymentAccountType, and the first match wins. A record with no match keeps
                // whatever PaymentAccountTypeName it already had.
                var paymentPattern = allPatterns.FirstOrDefault(aa => aa.PaymentPatternId == item.PaymentAccountType)?.PaymentPatternTypeModel;
                if (paymentPattern != null)
                {
                    // The assignment compiles inside foreach only because the record is a class,
                    // so it changes the objects that came from the scene rows, not copies.
                    item.PaymentAccountTypeName = paymentPattern.PatternTypeName;
                }
            }

            // 按支付方式分组汇总
            var grouped = allPayments.GroupBy(x => x.PaymentAccountType.ToString() + x.PaymentAccountTypeName)
                .ToDictionary(g => g.Key, g => g.ToList());
            // Groups use the key from the line above: account type text followed by the name. Type
            // 3 named "Cash" gives "3Cash", and the same type with no name gets a separate group.
            // Each row shows the first element's name and the summed income formatted by
            // DecimalToStr, then the summed order count in parentheses. For example, incomes 10
            // and 5.5 with counts 1 and 2 give formatted 15.5 followed by "(3)".
            var result2 = grouped.Select(g => new HandoverPaymentGridPrintModel
            {
                PaymentName = g.Value[0].PaymentAccountTypeName,
                PaymentAmountAndQuantity = $"{g.Value.Sum(x => x.IncomeAmount).DecimalToStr()}({g.Value.Sum(x => x.OrderCount)})"
            }).ToList();

            // One entry per type-and-name key. Order follows first appearance in allPayments.
            return result2;
        }
        #endregion
        #region 获取交接班订单明细

        /// <summary>
        /// 获取交接班订单明细
        /// </summary>
        /// <param name="param">交接班订单明细请求参数</param>
        /// <returns>支付方式统计列表（已分组）</returns>
        public async Task<List<HandoverPaymentGridPrintModel>> GetGridPayConfirmWithPaymentPattern(HandoverPaymentGridRequestParam param)
        {
            // Validation comes before the shift-span lookup.
            param.CheckParam();

            // 获取交接班时间段
            var (beginShift, endShift) = await GetExportItemShiftAsync(param);
            // This grid covers the whole span from the first shift's start to the last shift's
            // end, not the single HandoverShiftId shift.
            param = param with { FirstBeginTime = beginShift.ShiftBeginTime, EndTime = endShift.ShiftEndTime };

            // 获取订单支付统计
            var result = await RequestHandoverInfoService.GetGridPayConfirmWithPaymentPattern(param, true);
            // Keeps only non-refund rows of business type PRODUCT. A null response stays null and
            // returns an empty list below.
            result = result?.Where(aa => !aa.IsRefund && aa.BusinessType == BusinessType.PRODUCT).ToList();
            // An empty filtered list yields an empty grid through GroupBy.
            if (result == null) return new();

            // 按支付方式名称分组
            var grouped = result
                .GroupBy(x => x.PaymentAccountTypeName)
                .Select(g => new HandoverPaymentGridPrintModel()
                {
                    PaymentName = g.Key ?? "",
                    PaymentAmountAndQuantity = $"{g.Sum(x => x.IncomeAmount).DecimalToStr()}({g.Sum(x => x.OrderCount)})",
                }).ToList();

            // A null PaymentAccountTypeName forms its own group and is shown as an empty name.
            // Each cell pairs formatted income with the summed order count in parentheses.
            return grouped;
        }

        /// <summary>
        /// 获取交接班异常营业统计
        /// 异常营业：扫码点餐 + 收银
        /// 营业：业务支付 + 退款
        /// </summary>
        public async Task<HandoverBusinessExceptionViewModel> GetAbnormalStatistics(HandoverPaymentStatisticsRequestParam param)
        {
            // Validation comes before the shift lookup.
            param.CheckParam();

            // Unlike ApplyShiftRangeAsync, this method needs the matching shift. It does not fall
            // back to the request's own range.
            var beginShift = await RequestHandoverInfoService.GetHandoverShiftInfo(param);
            var currentShift = beginShift.FirstOrDefault(aa => aa.Id == param.HandoverShiftId);

            // No matching shift means an empty view model rather than statistics over the
            // request's range.
            if (currentShift == null)
                return new HandoverBusinessExceptionViewModel();

            // Both begin and end come from the matched shift.
            param = param with { FirstBeginTime = currentShift.ShiftBeginTime, EndTime = currentShift.ShiftEndTime };

            // 获取交接班支付统计
            var resultPay = await RequestHandoverInfoService.GetPaymentSceneStatistics(param);
            // A null response gives an empty view model.
            if (resultPay == null) return new();

            // 筛选出有数据的场景，并按指定顺序排序
            var sortedPayResult = resultPay
                .Where(aa => aa.BusinessPay.IncomeAmount > 0)
                .Union(resultPay.Where(aa => aa.AfterwardPay.IncomeAmount > 0)).ToList();

            // The first row is a business-pay row when one exists. Otherwise it is the first row
            // with positive AfterwardPay income.
            var aa11 = sortedPayResult.FirstOrDefault();
            if (aa11 == null)
                return new HandoverBusinessExceptionViewModel();
            // The first row's BusinessPay is used even when that row was kept only for its
            // AfterwardPay income. The object is changed in place further down.
            var result = aa11.BusinessPay;

            // result1 collects two kinds of pays: BusinessPay of rows with business type BRETURN
            // and channel STORE or THIRD, and AfterwardPay of rows on those two channels. The
            // AfterwardPay part checks neither business type nor income.
            var result1 = sortedPayResult.Where(aa => aa.BusinessPay.BusinessType == BusinessType.BRETURN &&
                                       (aa.BusinessPay.ChannelType == (int)ChannelTypeEnum.STORE ||
                                        aa.BusinessPay.ChannelType == (int)ChannelTypeEnum.THIRD)).ToList().Select(aa => aa.BusinessPay).ToList().Union(
                           sortedPayResult.Where(aa =>
                               (aa.AfterwardPay.ChannelType == (int)ChannelTypeEnum.STORE ||
                                aa.AfterwardPay.ChannelType == (int)ChannelTypeEnum.THIRD)).ToList().Select(aa => aa.AfterwardPay).ToList()).ToList();

            // The configuration and pattern lookups run only when there is something to subtract.
            if (result1?.Count > 0)
            {
                var dataConfram = new DataCacheConfigurationFramwork();
                // Shift settings are read for this store through a new
                // DataCacheConfigurationFramwork instance on each call.
                var shiftConfig = (dataConfram.GetShiftHandoverTimeSetting(param.StoreId));
                //获取支付方式
                var result3 = await RequestHandoverInfoService.GetHandoverPaymentPatternInfo(param);

                // Pairs each pay with the pattern type model whose PaymentPatternId equals its
                // PaymentAccountType, or with null when none matches.
                var pays = result1.Select(o => new
                {
                    Pay = o,
                    Account = result3.FirstOrDefault(aa => aa.PaymentPatternId == o.PaymentAccountType)?.PaymentPatternTypeModel
                });
                // Account types whose pattern model id is listed in ExcludePaymentApplyTypes are
                // collected here. Pays with those account types are left out of the subtraction.
                // Pays without a model or with a blank id are never excluded.
                var excludePayAccountTypes = pays.Where(o => o.Account != null && !string.IsNullOrWhiteSpace(o.Account.PaymentPatternId) && shiftConfig.ExcludePaymentApplyTypes.Contains(o.Account.PaymentPatternId))
                   .Select(o => o.Pay.PaymentAccountType).ToList();

                // For example, business income 100 with 10 orders, and result1 holding type A (20,
                // 2 orders, excluded) and type B (15, 1 order). This gives income 85.
                result.IncomeAmount = result.IncomeAmount - result1.Where(aa => !excludePayAccountTypes.Contains(aa.PaymentAccountType)).Sum(aa => aa.IncomeAmount);
                // Continuing the example, only type B's single order is removed, leaving 9 orders.
                result.OrderCount = result.OrderCount - result1.Where(aa => !excludePayAccountTypes.Contains(aa.PaymentAccountType)).Sum(aa => aa.OrderCount);

            }

            // The total row repeats the adjusted amount and count of the single Details record.
            return new HandoverBusinessExceptionViewModel
            {
                GridOrder = new HandoverBusinessPayTypeGroup
                {
                    Details = result,
                    PaymentPatternTotal = new HandoverBusinessPayType
                    {
                        PayTypeName = "合计",
                        Amount = result.IncomeAmount,
                        Count = result.OrderCount
                    }
                }
            };
        }
        #endregion
        #region 获取交接班业务优惠类型统计

        #region 获取交接班储值消费明细(门店)

        /// <summary>
        /// 获取储值消费明细（业态页面部分区域使用）
        /// </summary>
        /// <param name="param">参数</param>
        /// <returns>储值消费明细</returns>
        public async Task<HandoverConsumptionViewModel> GetDepositConsumption(HandoverPaymentStatisticsRequestParam param)
        {
            // Validation happens before the shift range is applied.
            param.CheckParam();
            //获取一下本地自己门店的交接班数据做对比
            //获取一下本地自己门店的交接班数据做对比
            param = await ApplyShiftRangeAsync(param);

            // 获取交接班支付统计（包含储值记录）
            var result = await RequestHandoverInfoService.GetPaymentSceneStatistics(param);
            if (result == null) return new();

            // Only the first row's DepositPay is returned. An empty response makes FirstOrDefault
            // null, so the method returns null. A null response gets a new instance at the line
            // above.
            var result1 = result.FirstOrDefault()?.DepositPay;

            // Callers can receive either an empty instance or null, depending on whether the
            // response was null or empty.
            return result1;
        }
        #endregion

        #region 获取赊账还款明细(门店)

        /// <summary>
        /// 获取赊账还款明细（业态页面部分区域使用）
        /// </summary>
        /// <param name="param">参数</param>
        /// <returns>赊账还款明细</returns>
        public async Task<HandoverConsumptionViewModel> GetCreditRepaymentConsumption(HandoverPaymentStatisticsRequestParam param)
        {
            // Validation happens before the shift range is applied.
            param.CheckParam();
            //获取一下本地自己门店的交接班数据做对比
            //获取一下本地自己门店的交接班数据做对比
            param = await ApplyShiftRangeAsync(param);

            // 获取交接班支付统计（包含赊账记录）
            var result = await RequestHandoverInfoService.GetPaymentSceneStatistics(param);
            if (result == null) return new();

            // Takes CreditRepayment from the first row only. An empty response yields null, while
            // a null response yields a new instance.
            var result1 = result.FirstOrDefault()?.CreditRepayment;

            // Callers may get either an empty instance or null, depending on whether the response
            // was null or an empty list.
            return result1;
        }
        #endregion

        #region 获取点餐/预点餐/外卖营业统计(门店)

        /// <summary>
        /// 获取交接班点餐营业统计(门店)
        /// </summary>
        /// <param name="param">交接班点餐营业统计请求参数</param>
        /// <returns>点餐营业统计列表</returns>
        public async Task<HandoverOnlineOrderConsumption> GetOrderBusinessStatistics(HandoverOrderStatisticsRequestParam param)
        {
            // Validation comes before the shift lookup.
            param.CheckParam();

            //获取一下本地自己门店的交接班数据做对比
            var beginShift = await RequestHandoverInfoService.GetHandoverShiftInfo(param);
            var currentShift = beginShift.FirstOrDefault(aa => aa.Id == param.HandoverShiftId);
            // Only the begin time is replaced. EndTime keeps the request's value, unlike
            // ApplyShiftRangeAsync, which replaces both.
            if (currentShift != null)
                param = param with { FirstBeginTime = currentShift.ShiftBeginTime };

            // 获取点餐营业统计
            var result = await RequestHandoverInfoService.GetOrderBusinessStatistics(param);
            // A null response gives a default HandoverOnlineOrderConsumption.
            if (result == null) return new();

            // The positional constructor takes three count/income pairs in a fixed order: POINT
            // orders, PREPOINT plus POSTPOINT orders, then ONLINE_RESERVATION orders. For example,
            // two POINT orders of 30 and 20 give (2, 50) in the first pair. Reordering the
            // arguments would swap categories silently.
            return new HandoverOnlineOrderConsumption(result.Count(o => o.OrderType == OrderType.POINT), result.Where(o => o.OrderType == OrderType.POINT).Sum(r => r.IncomeAmount),
                result.Count(o => o.OrderType == OrderType.PREPOINT || o.OrderType == OrderType.POSTPOINT), result.Where(o => o.OrderType == OrderType.PREPOINT || o.OrderType == OrderType.POSTPOINT).Sum(r => r.IncomeAmount),
                result.Count(o => o.OrderType == OrderType.ONLINE_RESERVATION), result.Where(o => o.OrderType == OrderType.ONLINE_RESERVATION).Sum(r => r.IncomeAmount)
            );
        }
        #endregion

        #endregion
        #region 获取交接班业务优惠信息（门店）

        /// <summary>
        /// 获取整店交接班业态优惠类型统计(门店)
        /// </summary>
        /// <param name="param">整店交接班请求参数</param>
        /// <returns>业务优惠类型组列表</returns>
        public async Task<List<HandoverBusinessPromoTypeGroup>> GetStoreBusinessPromoTypeGroups(HandoverStoreRequestParam param)
        {
            // Validation happens before the shift-span lookup.
            param.CheckParam();

            // 获取交接班时间段
            var (beginShift, endShift) = await GetExportItemShiftAsync(param);
            // Promo groups cover the span from the first shift's begin to the last shift's end.
            param = param with { FirstBeginTime = beginShift.ShiftBeginTime, EndTime = endShift.ShiftEndTime };

            // 调用数据层，返回储值和普通菜品优惠
            var result = await RequestHandoverInfoService.GetStoreBusinessPromoTypeGroups(param, OrderType.COUNTER);
            // Promo groups are requested for OrderType.COUNTER only. A null result becomes an
            // empty list.
            return result ?? new List<HandoverBusinessPromoTypeGroup>();
        }
        #endregion
        #region 获取交接班结算菜品营业数（按订单取样）
        /// <summary>
        /// 获取交接班结算菜品营业数（按订单取样）
        /// </summary>
        public async Task<HandoverSettlementOrderConsumption> GetSettlementOrderBusinessStatistics(HandoverOrderStatisticsRequestParam request)
        {
            // Validation comes before the shift-span lookup.
            request.CheckParam();

            // 获取交接班时间段
            var (beginShift, endShift) = await GetExportItemShiftAsync(request);
            // The settlement statistics use the same first-to-last shift span as the dish
            // statistics.
            request = request with { FirstBeginTime = beginShift.ShiftBeginTime, EndTime = endShift.ShiftEndTime };

            // 获取订单支付统计
            var result = await RequestHandoverInfoService.GetSettlementOrderBusinessStatistics(request);

            // Drops the four order types that GetOrderBusinessStatistics reports, so those orders
            // show only in that method's figures.
            var filteredOrders = result.Where(r => r.OrderType != OrderType.POINT &&
                                                r.OrderType != OrderType.PREPOINT &&
                                                r.OrderType != OrderType.POSTPOINT &&
                                                r.OrderType != OrderType.ONLINE_RESERVATION)
                                       .ToList();

            // Summing 1m per row counts the orders as a decimal. For example, three filtered
            // orders give 3m.
            var totalOrderCount = filteredOrders.Sum(r => 1m);
            // PeopleCount is cast so the total is a decimal, matching the order count.
            var totalPeopleCount = filteredOrders.Sum(r => (decimal)r.PeopleCount);
            // TableCount is summed in its own numeric type.
            var totalTableCount = filteredOrders.Sum(r => r.TableCount);

            // COUNTER goes to store orders. QUICK, SALE, ADDORDER and BACKDATE go to quick orders.
            // PRE and THROUGH go to eat-in orders. Totals include every filtered row, so a type in
            // none of these groups adds to the totals only.
            return new HandoverSettlementOrderConsumption
            {
                StoreOrderCount = filteredOrders.Count(r => r.OrderType == OrderType.COUNTER),
                StoreOrderAmount = filteredOrders.Where(r => r.OrderType == OrderType.COUNTER)
                                                 .Sum(r => r.IncomeAmount),
                QuickOrderCount = filteredOrders.Count(r => r.OrderType == OrderType.QUICK ||
                                                        r.OrderType == OrderType.SALE ||
                                                        r.OrderType == OrderType.ADDORDER ||
                                                        r.OrderType == OrderType.BACKDATE),

                QuickOrderAmount = filteredOrders.Where(r => r.OrderType == OrderType.QUICK ||
                                                        r.OrderType == OrderType.SALE ||
                                                        r.OrderType == OrderType.ADDORDER ||
                                                        r.OrderType == OrderType.BACKDATE)
                                                 .Sum(r => r.IncomeAmount),

                EatInOrderCount = filteredOrders.Count(r => r.OrderType == OrderType.PRE ||
                                                      r.OrderType == OrderType.THROUGH),

                EatInOrderAmount = filteredOrders.Where(r => r.OrderType == OrderType.PRE ||
                                                      r.OrderType == OrderType.THROUGH)
                                               .Sum(r => r.IncomeAmount),
                TotalOrderCount = totalOrderCount,
                TotalOrderAmount = filteredOrders.Sum(r => r.IncomeAmount),
                TotalOrderPeopleCount = totalPeopleCount,
                TotalOrderTableCount = totalTableCount
            };

        }
        #endregion
        #region 导出交接班数据Df用的方法

        /// <summary>
        /// Fills the export parameter with three store-and-shift lookups, then copies it with
        /// totals summed from OrderConsumption.
        /// </summary>
        public async Task<HandoverInfoParam> GetCurrentHandoverConsumption(int currentPage, int pageSize, int handoverMode, HandoverInfoParam param)
        {
            var task1 = RequestHandoverInfoService.GetSpecialTagConsumption(param.StoreId, param.HandoverShiftId);
            var task2 = RequestHandoverInfoService.GetSpecialTagConsumptionFromFlutter(param.StoreId, param.HandoverShiftId);
            var task3= RequestHandoverInfoService.GetHandoverExportPDFPathFromFlutter(param.StoreId, param.HandoverShiftId);
            // The three requests run concurrently. Awaiting WhenAll first means the following
            // .Result reads return finished values without blocking.
            await Task.WhenAll(task1, task2, task3); 
            param.SpecialTagCodes = task1.Result;
            param.SpecialTagCodes510 = task2.Result;
            // These assignments change the caller's param object before the copy is made, so both
            // the caller and the returned copy carry the tag codes and export flag. TotalPageCount
            // in the copy comes from the first OrderConsumption entry, or 0 when there are none.
            param.IsExportDfPDFSucess = task3.Result;
            // 构建返回结果
            var result = param with
            {
                IncomeAmount = param.OrderConsumption.Sum(o => o.IncomeAmount),
                Quantity = param.OrderConsumption.Sum(o => o.OrderCount),
                TableCount = param.OrderConsumption.Sum(o => o.TableCount),
                PopleCount = param.OrderConsumption.Sum(o => o.PeopleCount),
                TotalPageCount = param.OrderConsumption.Length > 0 ? param.OrderConsumption.FirstOrDefault().TotalPageCount : 0,
            };
            // The whole result is serialized with Newtonsoft.Json for the log.
            _logHelper.LogInfo("导出的交接班数据是:" + JsonConvert.SerializeObject(result));
            // The returned value is the copy with totals. Its IncomeAmount, Quantity, TableCount
            // and PopleCount are sums over all OrderConsumption entries.
            return result;

        }


        /// <summary>
        /// 获取交接班支付汇总
        /// 支付分类逻辑：
        /// 1. 营业模式3：全部为其他支付（账单支付）
        /// 2. 营业模式1：payResult[1]=储值，payResult[2]其他=储值支付，payResult[3]=挂账金额
        /// 3. 营业模式2：payResult[1]=账单，payResult[2]其他=账单支付
        /// </summary>
        public async Task<HandoverPaymentSummary> GetCurrentHandoverPaymentSummary1(long storeId, long handoverShiftId, HandoverShiftEnum handoverMode)
        {
            // The cached shift settings determine the query window through
            // CalculateQueryParameters.
            var shiftConfig = _dataCacheForCalculate.GetShiftHandoverTimeSetting(storeId);
            // 计算查询时间范围和confirm条件
            var (firstBeginTime, endTime, includeBefore, includeAfter) = CalculateQueryParameters(shiftConfig);
            // 获取账单支付和储值支付（订单支付数据，用于营业模式2和3）
            var orderPaymentResult = await RequestHandoverInfoService.GetOrderPayment(firstBeginTime, endTime);
            // Order payments are used only by the SALE and default branches.
            var orderPayment = orderPaymentResult.orderPayment;
            // Recharge totals are passed only to the TAKEAWAY branch builder.
            var rechargePayment = orderPaymentResult.rechargeValue;
            // Gift card totals are passed to every branch builder.
            var giftcardPayment = orderPaymentResult.giftcardValue;

            // 无论什么模式，实际营业都从缓存中获取agreementtype为SETTLEMODE_TAKEAWAY（外卖平台自动核销）的收款方式统计数据
            var actualBusinessData = await GetActualBusinessDataFromCache(storeId, firstBeginTime, endTime, handoverMode);

            // 初始化返回实体（只初始化需要显示的字段）
            HandoverPaymentSummary handoverPaymentSummary;

            // The mode picks the builder. SALE and unknown modes use order payments, while
            // TAKEAWAY and GRIDIIF use the cached actual-business rows.
            switch (handoverMode)
            {
                // SALE builds the summary from order-payment rows only.
                case HandoverShiftEnum.SALE: // 全部为其他支付（账单支付）
                    handoverPaymentSummary = GetSaleModePaymentGridSummary(orderPayment, giftcardPayment);
                    break;

                // TAKEAWAY combines cached rows with recharge and gift card totals.
                case HandoverShiftEnum.TAKEAWAY: // 营业模式1
                    handoverPaymentSummary = ProcessTakeawayModePayments(actualBusinessData, rechargePayment, giftcardPayment);
                    break;

                // GRIDIIF goes to ProcessSaleModePayments with the cached rows.
                case HandoverShiftEnum.GRIDIIF: // 网格交接班
                    handoverPaymentSummary = ProcessSaleModePayments(actualBusinessData, rechargePayment, giftcardPayment);
                    break;

                // Any other mode falls back to the SALE computation.
                default:
                    handoverPaymentSummary = GetSaleModePaymentGridSummary(orderPayment, giftcardPayment);
                    break;
            }

            // Each branch assigns handoverPaymentSummary, so it is always set before return.
            return handoverPaymentSummary;


        }

        /// <summary>
        /// 获取交接班支付汇总
        /// 支付分类逻辑：
        /// 1. 营业模式3：全部为其他支付（账单支付）
        /// 2. 营业模式1：payResult[1]=储值，payResult[2]其他=储值支付，payResult[3]=挂账金额
        /// 3. 营业模式2：payResult[1]=账单，payResult[2]其他=账单支付
        /// </summary>
        public async Task<HandoverPaymentSummary> GetCurrentHandoverPaymentSummary(long storeId, long handoverShiftId, HandoverShiftEnum handoverMode)
        {
            // 获取账单支付和储值支付（订单支付数据，用于营业模式2和3）
            var orderPaymentResult = await RequestHandoverInfoService.GetOrderPayment(storeId, handoverShiftId);
            // This overload of GetOrderPayment is keyed by store and shift rather than by time
            // range. Its orderPayment rows supply the deposit and gift card figures below.
            var orderPayment = orderPaymentResult.orderPayment; 

            // 获取实际营业的收款方式统计数据
            var actualBusinessData =await RequestHandoverInfoService.GetHandoverPaymentGrid(storeId, handoverShiftId, false, null);

            // Actual-business rows fill bill, bookkeeping and other-pay fields. Order payments
            // fill the stored-value and gift card fields.
            var handoverPaymentSummary = GetTakeawayModePaymentGridSummary(actualBusinessData, orderPayment);
          

            // Unlike GetCurrentHandoverPaymentSummary1, the result does not depend on any handover
            // mode.
            return handoverPaymentSummary;


        }

        #region 获取缓存实际营业数据
        /// <summary>
        /// 从缓存获取实际营业数据（无论什么模式都从缓存获取）
        /// </summary>
        /// <param name="storeId">门店ID</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="handoverMode">交接班模式</param>
        /// <returns>实际营业统计数据</returns>
        private async Task<List<BiPaymentDetailStatistics>> GetActualBusinessDataFromCache(long storeId,DateTime? startTime, DateTime? endTime, HandoverShiftEnum handoverMode)
        {
            // Start time for the elapsed-milliseconds log entry below.
            var xx= DateTime.Now;

            // 方法：使用优化后的方法提高性能
             var result = await RequestHandoverInfoService.GetCurrentHandoverPatternName(storeId);
            // The store's current pattern list decides how the cached confirmations are grouped
            // into statistics.
            var alllatepayments = await GetStatisticsByPatternsFromDataCacheService(storeId, startTime, endTime, result);
            // Logs the elapsed time since the start of this method, in milliseconds.
            _log.LogInfo($"第14个流程" + DateTime.Now.Subtract(xx).TotalMilliseconds.ToString());
            // Returns the pattern-grouped statistics for the requested range.
            return alllatepayments;
        }
        #endregion

        #region 各种模式数据获取和统计
        /// <summary>
        /// 销售模式：使用订单支付数据
        /// </summary>
        private HandoverPaymentSummary GetSaleModePaymentGridSummary(List<BiPaymentDetailStatistics> orderPayment,  
            (decimal giftcardTotal, int giftcardCount) giftcardPayment)
        {
            var handoverPaymentSummary = new HandoverPaymentSummary();
            // In this builder the *Amount fields get summed order counts and the *Quantity fields
            // get summed income. The bill pair uses PaymentSource 1 rows whose settlement mode is
            // not SETTLEMODE_TAKEAWAY.
            handoverPaymentSummary.BillAmount = orderPayment.Where(o => o.PaymentSource == 1 && o.SettlementMode != SettlementMode.SETTLEMODE_TAKEAWAY).Sum(o => o.OrderCount);
            // Same filter as BillAmount, summing income instead of order count.
            handoverPaymentSummary.BillQuantity = orderPayment.Where(o => o.PaymentSource == 1&& o.SettlementMode !=SettlementMode.SETTLEMODE_TAKEAWAY).Sum(o => o.IncomeAmount);
            // Stored-value figures stay zero in this mode.
            handoverPaymentSummary.StoreValuePayAmount = 0;
            handoverPaymentSummary.StoreValuePayQuantity = 0;
            // The bookkeeping pair uses PaymentSource 3 rows, with no settlement-mode filter.
            handoverPaymentSummary.BookkeepingAmount = orderPayment.Where(o => o.PaymentSource == 3).Sum(o => o.OrderCount);
            handoverPaymentSummary.BookkeepingQuantity = orderPayment.Where(o => o.PaymentSource == 3).Sum(o => o.IncomeAmount); ;
            // The other-pay pair uses PaymentSource 2 rows.
            handoverPaymentSummary.OtherPayAmount = orderPayment.Where(o => o.PaymentSource == 2).Sum(o => o.OrderCount);
            handoverPaymentSummary.OtherPayQuantity = orderPayment.Where(o => o.PaymentSource == 2).Sum(o => o.IncomeAmount);
            // Gift card figures stay zero in this builder.
            handoverPaymentSummary.GiftcardAmount = 0;
            handoverPaymentSummary.GiftcardQuantity = 0;
            // For example, source-2 rows with counts 1 and 4 and incomes 8 and 12 give
            // OtherPayAmount 5 and OtherPayQuantity 20.
            return handoverPaymentSummary;

        }


        /// <summary>
        /// 处理营业模式2的支付统计
        /// </summary>
        private HandoverPaymentSummary ProcessTakeawayModePayments(List<BiPaymentDetailStatistics> actualBusinessData,
            (decimal rechargeTotal, int rechargeCount) rechargePayment, (decimal giftcardTotal, int giftcardCount) giftcardPayment)
        {
            var handoverPaymentSummary = new HandoverPaymentSummary
            {
                BillAmount= 0,
                BillQuantity = 0,
                StoreValuePayAmount = 0,
                StoreValuePayQuantity = 0,
                BookkeepingAmount = 0,
                BookkeepingQuantity =0,
                OtherPayAmount = 0,
                OtherPayQuantity = 0,
                GiftcardAmount = 0,
                GiftcardQuantity = 0
            };

            //自动核销的收银方式根据自动核销的交接班配置设置

                var recordOne = actualBusinessData.FirstOrDefault(o => o.SettlementMode == SettlementMode.TAKEAWAY);
                // Only the first TAKEAWAY row fills the bill pair. Later TAKEAWAY rows are not
                // added in.
                if (recordOne != null)
                {
                    // Order count goes into BillAmount.
                    handoverPaymentSummary.BillAmount = recordOne.OrderCount;
                    // Income goes into BillQuantity.
                    handoverPaymentSummary.BillQuantity = recordOne.IncomeAmount;
                }
            // Stored-value is reset here and set from the recharge totals further down.
            handoverPaymentSummary.StoreValuePayAmount = 0;
            handoverPaymentSummary.StoreValuePayQuantity = 0;
            // Other-pay sums every row not in TAKEAWAY mode. For example, two such rows with 3 and
            // 2 orders give 5.
            handoverPaymentSummary.OtherPayAmount = actualBusinessData.Where(o => o.SettlementMode != SettlementMode.TAKEAWAY).Sum(o => o.OrderCount);
            // Income of the same non-TAKEAWAY rows.
            handoverPaymentSummary.OtherPayQuantity = actualBusinessData.Where(o => o.SettlementMode != SettlementMode.TAKEAWAY).Sum(o => o.IncomeAmount);
            // Gift card figures are overwritten from giftcardPayment below.
            handoverPaymentSummary.GiftcardAmount = 0;
            handoverPaymentSummary.GiftcardQuantity = 0;

            // The recharge count and total come from the order-payment query, not from the cached
            // rows.
            handoverPaymentSummary.StoreValuePayAmount = rechargePayment.rechargeCount;
            // The recharge total goes into StoreValuePayQuantity.
            handoverPaymentSummary.StoreValuePayQuantity = rechargePayment.rechargeTotal;


            // 显示礼品卡支付
            handoverPaymentSummary.GiftcardAmount = giftcardPayment.giftcardCount;
            // 显示礼品卡支付数量
            handoverPaymentSummary.GiftcardQuantity = giftcardPayment.giftcardTotal;
            // Bookkeeping remains zero in this builder.
            return handoverPaymentSummary;
        }



        /// <summary>
        /// 处理网格收银
        /// </summary>
        private HandoverPaymentSummary ProcessSaleModePayments(List<BiPaymentDetailStatistics> actualBusinessData,
            (decimal rechargeTotal, int rechargeCount) rechargePayment, (decimal giftcardTotal, int giftcardCount) giftcardPayment)
        {
            var handoverPaymentSummary = new HandoverPaymentSummary
            {
                BillAmount = 0,
                BillQuantity = 0,
                StoreValuePayAmount = 0,
                StoreValuePayQuantity = 0,
                BookkeepingAmount = 0,
                BookkeepingQuantity = 0,
                OtherPayAmount = 0,
                OtherPayQuantity = 0,
                GiftcardAmount = 0,
                GiftcardQuantity = 0
            };

            //获取自动核销方式
            var AutomaticWriteOff = actualBusinessData.Where(o => o.SettlementMode == SettlementMode.SETTLEMODE_TAKEAWAY).Sum(o => o.OrderCount);

            // BillQuantity receives the order count of SETTLEMODE_TAKEAWAY rows, and BillAmount
            // keeps its initial 0.
            handoverPaymentSummary.BillQuantity = AutomaticWriteOff;
            // Bookkeeping uses PaymentSource 3 rows, counting orders.
            handoverPaymentSummary.BookkeepingAmount = actualBusinessData.Where(o => o.PaymentSource == 3).Sum(o => o.OrderCount);
            // Income of the same PaymentSource 3 rows.
            handoverPaymentSummary.BookkeepingQuantity = actualBusinessData.Where(o => o.PaymentSource == 3).Sum(o => o.IncomeAmount); ;
            // Other-pay requires both a non-TAKEAWAY mode and PaymentSource 2.
            handoverPaymentSummary.OtherPayAmount = actualBusinessData.Where(o => o.SettlementMode != SettlementMode.TAKEAWAY && o.PaymentSource==2).Sum(o => o.OrderCount);
            // Income of the same other-pay rows.
            handoverPaymentSummary.OtherPayQuantity = actualBusinessData.Where(o => o.SettlementMode != SettlementMode.TAKEAWAY && o.PaymentSource == 2).Sum(o => o.IncomeAmount);

            // Stored value stays zero, since the recharge totals are not read here.
            handoverPaymentSummary.StoreValuePayAmount = 0;
            handoverPaymentSummary.StoreValuePayQuantity = 0;
            // Gift card values are replaced from giftcardPayment just below.
            handoverPaymentSummary.GiftcardAmount = 0;
            handoverPaymentSummary.GiftcardQuantity = 0;

            // 显示礼品卡支付
            handoverPaymentSummary.GiftcardAmount = giftcardPayment.giftcardCount;
            // 显示礼品卡支付数量
            handoverPaymentSummary.GiftcardQuantity = giftcardPayment.giftcardTotal;

            // The gift card fields carry the passed totals. All other fields come from the cached
            // rows.
            return handoverPaymentSummary;
        }


        /// <summary>
        /// 处理实际营业数据
        /// </summary>
        private HandoverPaymentSummary ProcessActualBusinessPayments(List<BiPaymentDetailStatistics> actualBusinessData,
            (decimal rechargeTotal, int rechargeCount) rechargePayment, (decimal giftcardTotal, int giftcardCount) giftcardPayment)
        {
            var handoverPaymentSummary = new HandoverPaymentSummary
            {
                BillAmount = 0,
                BillQuantity = 0,
                StoreValuePayAmount = 0,
                StoreValuePayQuantity = 0,
                BookkeepingAmount = 0,
                BookkeepingQuantity = 0,
                OtherPayAmount = 0,
                OtherPayQuantity = 0,
                GiftcardAmount = 0,
                GiftcardQuantity = 0
            };

            // 从缓存获取的实际营业数据
            handoverPaymentSummary.BillAmount = actualBusinessData.Where(o => o.SettlementMode == SettlementMode.TAKEAWAY && o.PaymentSource == 1).Sum(o => o.OrderCount);
            // The bill pair needs both TAKEAWAY mode and PaymentSource 1.
            handoverPaymentSummary.BillQuantity = actualBusinessData.Where(o => o.SettlementMode == SettlementMode.TAKEAWAY && o.PaymentSource == 1).Sum(o => o.IncomeAmount);
            // Other-pay takes every non-TAKEAWAY row whatever its source. So a non-TAKEAWAY row
            // with source 3 counts both here and in bookkeeping below.
            handoverPaymentSummary.OtherPayAmount =actualBusinessData.Where(o => o.SettlementMode != SettlementMode.TAKEAWAY).Sum(o => o.OrderCount);
            // Income of the same non-TAKEAWAY rows.
            handoverPaymentSummary.OtherPayQuantity = actualBusinessData.Where(o => o.SettlementMode != SettlementMode.TAKEAWAY).Sum(o => o.IncomeAmount);
            // Bookkeeping uses PaymentSource 3 rows in any settlement mode.
            handoverPaymentSummary.BookkeepingAmount = actualBusinessData.Where(o =>  o.PaymentSource == 3).Sum(o => o.OrderCount);
            // Income of the same PaymentSource 3 rows.
            handoverPaymentSummary.BookkeepingQuantity = actualBusinessData.Where(o => o.PaymentSource == 3).Sum(o => o.IncomeAmount); ;

            // Stored value stays zero in this builder.
            handoverPaymentSummary.StoreValuePayAmount = 0;
            handoverPaymentSummary.StoreValuePayQuantity = 0;
              
            // 显示礼品卡支付
            handoverPaymentSummary.GiftcardAmount = giftcardPayment.giftcardCount;
            // 显示礼品卡支付数量
            handoverPaymentSummary.GiftcardQuantity = giftcardPayment.giftcardTotal;

            // The gift card fields come from giftcardPayment. Everything else comes from the
            // cached rows.
            return handoverPaymentSummary;
        }
        #endregion

        /// <summary>
        /// 处理销售场景的支付统计
        /// </summary>
        private HandoverPaymentSummary GetTakeawayModePaymentGridSummary
       (
     List<HandoverPaymentWithPatternModel> actualBusinessData,
     List<HandoverPaymentWithPatternModel> RecAndGif)
        {
            var handoverPaymentSummary = new HandoverPaymentSummary
            {
                BillAmount = 0,
                BillQuantity = 0,
                StoreValuePayAmount = 0,
                StoreValuePayQuantity = 0,
                BookkeepingAmount = 0,
                BookkeepingQuantity = 0,
                OtherPayAmount = 0,
                OtherPayQuantity = 0,
                GiftcardAmount = 0,
                GiftcardQuantity = 0
            };
            //获取自动核销方式
            var AutomaticWriteOff = actualBusinessData.Where(o => o.SettlementMode == SettlementMode.SETTLEMODE_TAKEAWAY).Sum(o => o.PaymentCount);

            // BillQuantity receives the summed PaymentCount of SETTLEMODE_TAKEAWAY rows, and
            // BillAmount stays 0.
            handoverPaymentSummary.BillQuantity = AutomaticWriteOff;
            // Bookkeeping requires the BILL pattern type together with IOU mode type.
            handoverPaymentSummary.BookkeepingAmount = actualBusinessData.Where(o => o.OriginalPatternType == (int)PayOperationModeEnum.BILL && o.ModeType == PaymentModeType.IOU).Sum(o => o.PaymentCount);
            // Amounts of the same BILL-and-IOU rows.
            handoverPaymentSummary.BookkeepingQuantity = actualBusinessData.Where(o => o.OriginalPatternType == (int)PayOperationModeEnum.BILL && o.ModeType == PaymentModeType.IOU).Sum(o => o.PaymentAmount);
            // Other-pay covers every row whose original pattern type is not BILL, in any mode
            // type.
            handoverPaymentSummary.OtherPayAmount = actualBusinessData.Where(o => o.OriginalPatternType != (int)PayOperationModeEnum.BILL).Sum(o => o.PaymentCount);
            // Amounts of the same non-BILL rows.
            handoverPaymentSummary.OtherPayQuantity = actualBusinessData.Where(o => o.OriginalPatternType != (int)PayOperationModeEnum.BILL).Sum(o => o.PaymentAmount);

            // These reset values are replaced just below from RecAndGif.
            handoverPaymentSummary.StoreValuePayAmount = 0;
            handoverPaymentSummary.StoreValuePayQuantity = 0;
            handoverPaymentSummary.GiftcardAmount = 0;
            handoverPaymentSummary.GiftcardQuantity = 0;

            // 显示充值
            handoverPaymentSummary.StoreValuePayAmount = RecAndGif.Where(o => o.OriginalPatternType == (int)PayOperationModeEnum.DEPOSIT).Sum(o => o.PaymentCount);
            // 显示充值数量
            handoverPaymentSummary.StoreValuePayQuantity = RecAndGif.Where(o => o.OriginalPatternType == (int)PayOperationModeEnum.DEPOSIT).Sum(o => o.PaymentAmount);
            // 显示礼品卡支付
            handoverPaymentSummary.GiftcardAmount = RecAndGif.Where(o => o.OriginalPatternType == (int)PayOperationModeEnum.GIFT).Sum(o => o.PaymentCount);
            // 显示礼品卡支付数量
            handoverPaymentSummary.GiftcardQuantity = RecAndGif.Where(o => o.OriginalPatternType == (int)PayOperationModeEnum.GIFT).Sum(o => o.PaymentAmount);
            // Stored value comes from DEPOSIT rows and gift card from GIFT rows of RecAndGif. For
            // example, GIFT rows with counts 2 and 1 and amounts 50 and 30 give GiftcardAmount 3
            // and GiftcardQuantity 80.
            return handoverPaymentSummary;
        }
        #endregion


        #region 优化的计算方法 - 代替原有ProcessAllDataFilterDeposit方法

        /// <summary>
        /// 从数据缓存服务直接统计支付数据（优化版本）
        /// </summary>
        /// <param name="storeId">门店ID</param>
        /// <param name="beginTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="patterns">支付方式集合</param>
        /// <returns>按支付方式分组的统计数据</returns>
        public async Task<List<BiPaymentDetailStatistics>> GetStatisticsByPatternsFromDataCacheService(long storeId, DateTime? beginTime, DateTime? endTime, List<BiPaymentPatternInfo> patterns)
        {
            // 获取原始数据 - 直接使用数据缓存服务
            var orderPayments = _dataCacheForCalculate.GetOrderPatternConfirm(storeId, beginTime, endTime);
            // Recharge confirmations are read for the same store and time range as the order
            // payments, so CalculateAllData merges both sets over one period.
            var rechargeOrders = _dataCacheForCalculate.GetOrderRechargeConfirm(storeId, beginTime, endTime); // 储值

            // 调用优化后的统计方法
            return _businessDataStatisticsService.CalculateAllData(orderPayments, rechargeOrders, patterns);
        }

        /// <summary>
        /// 便捷方法：直接统计指定类型和模式的支付数据（优化版本）
        /// </summary>
        /// <param name="storeId">门店ID</param>
        /// <param name="beginTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="patternType">指定支付方式类型</param>
        /// <param name="settlementMode">指定结算模式（可选）</param>
        /// <returns>指定类型的支付统计汇总</returns>
        public async Task<(decimal total, int count)> GetPaymentStatisticsByTypeFromDataCacheService(long storeId, DateTime? beginTime, DateTime? endTime, int patternType, SettlementMode? settlementMode = null)
        {
            // 使用优化后的接口方法
            var patterns = await GetDefaultPaymentPatternsAsync();

            // 调用优化后的统计方法
            var result = await GetStatisticsByPatternsFromDataCacheService(storeId, beginTime, endTime, patterns);

        // 根据结算模式过滤并合并数据（如果提供了结算模式参数）
        if (settlementMode.HasValue)
        {
            // With a settlement mode, every row matching both the pattern type and the mode is
            // kept for summing.
            var filteredResults = result.Where(r => 
                r.OriginalPatternType == patternType && r.SettlementMode == settlementMode.Value)
                .ToList();
            
            // Amounts and counts are summed across the matching rows. No match gives (0, 0).
            return (filteredResults.Sum(r => r.PaymentAmount), 
                    filteredResults.Sum(r => r.PaymentCount));
        }
        else
        {
            // Without a settlement mode, only the first row of the type is used, without summing.
            // For example, rows of that type with amounts 10 and 5 return 10.
            var typeResult = result.FirstOrDefault(r => r.OriginalPatternType == patternType);
            // No row of the type gives (0, 0).
            return (typeResult?.PaymentAmount ?? 0, typeResult?.PaymentCount ?? 0);
        }
    }

    /// <summary>
    /// 从数据缓存服务直接统计订单支付数据（优化版本）
    /// </summary>
    public async Task<List<BiPaymentDetailStatistics>> GetOrderPaymentStatisticsFromDataCacheService(long storeId, DateTime? beginTime, DateTime? endTime, List<BiPaymentPatternInfo> patterns)
    {
        // 直接从数据缓存服务获取订单支付数据
        var orderPayments = _dataCacheForCalculate.GetOrderPatternConfirm(storeId, beginTime, endTime);

        // 调用优化后的统计方法
        return _businessDataStatisticsService.CalculateOrderPayments(orderPayments, patterns);
    }

    /// <summary>
    /// 从数据缓存服务直接统计储值支付数据（优化版本）
    /// </summary>
    public async Task<List<BiPaymentDetailStatistics>> GetRechargePaymentStatisticsFromDataCacheService(long storeId, DateTime? beginTime, DateTime? endTime, List<BiPaymentPatternInfo> patterns)
    {
        // 直接从数据缓存服务获取储值支付数据
        var rechargeOrders = _dataCacheForCalculate.GetOrderRechargeConfirm(storeId, beginTime, endTime);

        // 调用优化后的统计方法
        return _businessDataStatisticsService.CalculateRechargePayments(rechargeOrders, patterns);
    }
    #endregion
}
}
