/*
 * Wraps report queries as typed async calls. Each public method hands its parameter model and a
 * fixed operation key of the form "ReportApi.<name>" to the inherited PostData<T>, then returns
 * that call's result typed as the report's response model. The class keeps no state of its own,
 * and no method depends on another, so the calls can be made in any order. Most reports come back
 * as a PagedList<T>; the four business overview parts return single models, and the daily detail
 * report returns a DataTableResponseModel.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.Business.Apis
{
    /// <summary>
    /// Each method differs from the others in only two places: the operation key string and the
    /// generic type argument given to PostData. Adding a report means adding both, with the type
    /// matching what that key's response holds.
    /// </summary>
    public class ReportApi : BaseApi
    {
        /// <summary>
        /// 营业概况（汇总数据）
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<BusinessSummaryReportResponseModel> BusinessOverviewSummaryData(BusinessOverviewReportParamModel param)
        {
            // The four overview methods take the same BusinessOverviewReportParamModel, so one
            // parameter object can be reused to fetch the summary, dish, member and payment parts.
            // Each part is a separate awaited PostData call. No method validates or changes param,
            // so a null goes to PostData unchanged.
            return await PostData<BusinessSummaryReportResponseModel>("ReportApi.BusinessOverviewSummaryData", param);
        }
        /// <summary>
        /// 营业概况（菜品数据）
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<BusinessDishSaleReportResponseModel> BusinessOverviewDishSaleData(BusinessOverviewReportParamModel param)
        {
            // Uses the same key pattern as the summary call; only the suffix and the result type
            // change, and here PostData is asked to produce the dish-sale model.
            return await PostData<BusinessDishSaleReportResponseModel>("ReportApi.BusinessOverviewDishSaleData", param);
        }
        /// <summary>
        /// 营业概况（会员数据）
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<BusinessMemberReportData> BusinessOverviewMemberData(BusinessOverviewReportParamModel param)
        {
            // Unlike the two calls above, this result type is named ...Data rather than
            // ...ResponseModel. Whatever PostData returns for it is passed back as is, with no
            // null check.
            return await PostData<BusinessMemberReportData>("ReportApi.BusinessOverviewMemberData", param);
        }
        /// <summary>
        /// 营业概况（付款方式）
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<BusinessPaymentReportData> BusinessOverviewPaymentData(BusinessOverviewReportParamModel param)
        {
            // Exceptions thrown by PostData are not caught here or in any other method of this
            // class, so callers receive them directly from the await.
            return await PostData<BusinessPaymentReportData>("ReportApi.BusinessOverviewPaymentData", param);
        }

        /// <summary>
        /// 每日营业明细
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<DataTableResponseModel> DayBusinessDetailData(DayBusinessDetailReportParamModel param)
        {
            // The key has a Get prefix that the method name lacks. PostData receives the string,
            // not the method name, so renaming this method leaves the requested operation
            // unchanged, while editing the string changes it.
            return await PostData<DataTableResponseModel>("ReportApi.GetDayBusinessDetailData", param);
        }

        /// <summary>
        /// 餐厅楼面统计
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<PagedList<FloorTableStatisticsReportResponseModel>> FloorTableStatisticsData(FloorTableStatisticsReportParamModel param)
        {
            // Like the daily detail call, this key adds Get to the method name. The result is a
            // PagedList of rows rather than the plain table model used by the daily detail report.
            return await PostData<PagedList<FloorTableStatisticsReportResponseModel>>("ReportApi.GetFloorTableStatisticsData", param);
        }
        /// <summary>
        /// 时段营业统计
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<PagedList<TimeSpanBusinessStatisticsReportResponseModel>> TimeSpanBusinessStatisticsData(TimeSpanBusinessStatisticsReportParamModel param)
        {
            // This key also differs from the method name by its Get prefix.
            return await PostData<PagedList<TimeSpanBusinessStatisticsReportResponseModel>>("ReportApi.GetTimeSpanBusinessStatisticsData", param);
        }

        /// <summary>
        /// 优惠统计
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<PagedList<PromoStatisticsReportResponseModel>> GetPromoStatisticsData(PromoStatisticsParamModel param)
        {
            // From here on, the method names already start with Get, so each key is "ReportApi."
            // followed by the method name. The three calls above are the only ones where the key
            // and the method name diverge.
            return await PostData<PagedList<PromoStatisticsReportResponseModel>>("ReportApi.GetPromoStatisticsData", param);
        }

        /// <summary>
        /// 优惠统计明细
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<PagedList<PromoStatisticsDetailReportResponseModel>> GetPromoStatisticsDetailData(PromoStatisticsDetailParamModel param)
        {
            // The detail report has its own parameter model instead of reusing
            // PromoStatisticsParamModel, and its rows come back as a separate PagedList element
            // type.
            return await PostData<PagedList<PromoStatisticsDetailReportResponseModel>>("ReportApi.GetPromoStatisticsDetailData", param);
        }

        /// <summary>
        /// 退菜统计
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<PagedList<ReturnDishStatisticsReportResponseModel>> GetReturnDishStatisticsData(ReturnDishStatisticsParamModel param)
        {
            return await PostData<PagedList<ReturnDishStatisticsReportResponseModel>>("ReportApi.GetReturnDishStatisticsData", param);
        }

        /// <summary>
        /// 赠送统计
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<PagedList<GiftDishStatisticsReportResponseModel>> GetGiftDishStatisticsData(GiftDishStatisticsParamModel param)
        {
            // From the promotion report down, each method maps one parameter model to one response
            // model, and no two of these methods share either type.
            return await PostData<PagedList<GiftDishStatisticsReportResponseModel>>("ReportApi.GetGiftDishStatisticsData", param);
        }

        /// <summary>
        /// 特价菜统计
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<PagedList<SpecSaleStatisticsReportResponseModel>> GetSpecSaleStatisticsData(SpecSaleStatisticsParamModel param)
        {
            return await PostData<PagedList<SpecSaleStatisticsReportResponseModel>>("ReportApi.GetSpecSaleStatisticsData", param);
        }
        /// <summary>
        /// 套餐统计
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<PagedList<PackageStatisticsReportResponseModel>> GetPackageStatisticsData(PackageStatisticsParamModel param)
        {
            return await PostData<PagedList<PackageStatisticsReportResponseModel>>("ReportApi.GetPackageStatisticsData", param);
        }
        /// <summary>
        /// 招待统计
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<PagedList<FeedingSaleStatisticsReportResponseModel>> GetFeedingSaleStatisticsData(FeedingSaleStatisticsParamModel param)
        {
            return await PostData<PagedList<FeedingSaleStatisticsReportResponseModel>>("ReportApi.GetFeedingSaleStatisticsData", param);
        }
        /// <summary>
        /// 划菜统计
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<PagedList<DishSaleOutStatisticsReportResponseModel>> GetDishSaleOutStatisticsData(DishSaleOutStatisticsParamModel param)
        {
            return await PostData<PagedList<DishSaleOutStatisticsReportResponseModel>>("ReportApi.GetDishSaleOutStatisticsData", param);
        }

        /// <summary>
        /// 菜品综合统计
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<PagedList<DishComprehensiveStatisticsReportResponseModel>> GetDishComprehensiveStatisticsData(DishComprehensiveStatisticsParamModel param)
        {
            return await PostData<PagedList<DishComprehensiveStatisticsReportResponseModel>>("ReportApi.GetDishComprehensiveStatisticsData", param);
        }

        /// <summary>
        /// 部门销售统计
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<PagedList<DepartmentSaleStatisticsReportResponseModel>> GetDepartmentSaleStatisticsData(DepartmentSaleStatisticsParamModel param)
        {
            return await PostData<PagedList<DepartmentSaleStatisticsReportResponseModel>>("ReportApi.GetDepartmentSaleStatisticsData", param);
        }

        /// <summary>
        /// 客户充值明细
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<PagedList<MemRechargeDetailReportResponseModel>> GetRechargeDetailData(MemRechargeDetailParamModel param)
        {
            // The recharge detail and balance calls use models with a MemRecharge prefix that
            // their keys do not carry, so searching by key alone will not find the model names.
            return await PostData<PagedList<MemRechargeDetailReportResponseModel>>("ReportApi.GetRechargeDetailData", param);
        }
        /// <summary>
        /// 会员储值余额统计
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<PagedList<MemRechargeBalanceSumarryReportResponseModel>> GetRechargeBalanceData(MemRechargeBalanceSumarryParamModel param)
        {
            return await PostData<PagedList<MemRechargeBalanceSumarryReportResponseModel>>("ReportApi.GetRechargeBalanceData", param);
        }

        /// <summary>
        /// 菜品异动
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<PagedList<DishExceptionReportResponseModel>> GetDishExceptionData(DishExceptionReportParamModel param)
        {
            // An empty result is whatever PostData produces for this type, because the method adds
            // no defaulting of its own.
            return await PostData<PagedList<DishExceptionReportResponseModel>>("ReportApi.GetDishExceptionData", param);
        }
        /// <summary>
        /// 消费异常统计
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<PagedList<ConsumptionExceptionReportResponseModel>> GetConsumptionExceptionData(ConsumptionExceptionReportParamModel param)
        {
            return await PostData<PagedList<ConsumptionExceptionReportResponseModel>>("ReportApi.GetConsumptionExceptionData", param);
        }

        /// <summary>
        /// 三方优惠券核销汇总
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<PagedList<ThirdCouponReconciliationReportResponseModel>> ThirdCouponReconciliationData(ThirdCouponReconciliationParamModel param)
        {
            // The two coupon reconciliation keys have no Get prefix because these method names
            // have none, and each key again repeats its method name exactly.
            return await PostData<PagedList<ThirdCouponReconciliationReportResponseModel>>("ReportApi.ThirdCouponReconciliationData", param);
        }
        /// <summary>
        /// 三方优惠券核销明细
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<PagedList<ThirdCouponReconciliationDetailReportResponseModel>> ThirdCouponReconciliationDetailData(ThirdCouponReconciliationDetailParamModel param)
        {
            // Like every other method here, this one awaits PostData and returns its result
            // directly, without changing it.
            return await PostData<PagedList<ThirdCouponReconciliationDetailReportResponseModel>>("ReportApi.ThirdCouponReconciliationDetailData", param);
        }
    }
}
