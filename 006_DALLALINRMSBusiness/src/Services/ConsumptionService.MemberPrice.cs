/*
 * Clears a member-price or member-day activity from the current consumption. Each method calls the
 * logic's generic ClearTempActivity, typed to that activity's extra model, with the names of the
 * two ConsumptionSetting properties that hold its info and extra data. The result then goes to
 * ConsumptionUtil.HandleBusinessRes.
 */
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services
{
    /// <summary>
    /// 会员价、会员日
    /// </summary>
    public partial class ConsumptionService
    {
        #region 会员价
        /// <summary>
        /// 清除会员价活动
        /// </summary>
        public async Task ClearMemberPriceActivity()
        {
            // The property names are produced by nameof, so renaming those ConsumptionSetting
            // members keeps these strings in step.
            var logic = await GetConsumptionLogicWithoutSelectLog();
            //传出
            var compositeResult = logic.ClearTempActivity<MemberPriceExtraVModel>(nameof(ConsumptionSetting.MemberPriceActivityInfo), nameof(ConsumptionSetting.MemberPriceExtra));
            await ConsumptionUtil.HandleBusinessRes(logic, compositeResult);
        }

        #endregion

        #region 会员日
        /// <summary>
        /// 清除会员日
        /// </summary>
        /// <returns></returns>
        public async Task ClearMemberDayActivity()
        {
            var logic = await GetConsumptionLogicWithoutSelectLog();
            //传出
            var compositeResult = logic.ClearTempActivity<MemberActivityDayExtraVModel>(nameof(ConsumptionSetting.MemberDayActivityInfo), nameof(ConsumptionSetting.MemberDayExtra));
            await ConsumptionUtil.HandleBusinessRes(logic, compositeResult);
        }
        #endregion
    }
}
