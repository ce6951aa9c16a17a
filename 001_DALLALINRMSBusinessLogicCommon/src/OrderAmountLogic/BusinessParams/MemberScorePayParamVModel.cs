/*
 * Extends the base payment parameters with the member card whose points pay, and the number of
 * points used, held as a decimal.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    public class MemberScorePayParamVModel : BasePayParamVModel
    {
        /// <summary>
        /// 会员卡
        /// </summary>
        public CardDetailVModel Card { get; set; }
        /// <summary>
        /// 使用积分
        /// </summary>
        public decimal UsedScore { get; set; }
    }
}
