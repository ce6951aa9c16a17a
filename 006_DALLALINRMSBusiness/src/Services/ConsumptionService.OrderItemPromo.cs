/*
 * Removes item promotions linked to activity ids. Each overload makes one ClearPromoByID call on
 * the consumption logic and passes its result to ConsumptionUtil.HandleBusinessRes.
 */
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services
{
    /// <summary>
    /// 菜肴活动促销相关
    /// (菜品促销)
    /// </summary>
    public partial class ConsumptionService
    {
        #region 活动促销

        /// <summary>
        /// 清除相关活动
        /// </summary>
        /// <param name="activityId"></param>
        public async Task ClearPromoByActivityId(long activityId)
        {
            var logic = await GetConsumptionLogicWithoutSelectLog();
            var result = logic.ClearPromoByID(activityId);
            await ConsumptionUtil.HandleBusinessRes(logic, result);
        }

        /// <summary>
        /// 清除相关活动
        /// </summary>
        /// <param name="activityIds"></param>
        public async Task ClearPromoByActivityId(List<long> activityIds)
        {
            var logic = await GetConsumptionLogicWithoutSelectLog();
            // The list overload clears all ids in a single call, producing one result rather than
            // one per id.
            var result = logic.ClearPromoByID(activityIds);
            await ConsumptionUtil.HandleBusinessRes(logic, result);
        }
        #endregion
    }
}
