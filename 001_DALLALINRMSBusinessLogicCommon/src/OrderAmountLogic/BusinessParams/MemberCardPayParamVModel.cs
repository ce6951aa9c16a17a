/*
 * Extends the base payment parameters with the member card that is being charged.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    public class MemberCardPayParamVModel : BasePayParamVModel
    {
        /// <summary>
        /// 会员卡
        /// </summary>
        public CardDetailVModel Card { get; set; }
    }
}
