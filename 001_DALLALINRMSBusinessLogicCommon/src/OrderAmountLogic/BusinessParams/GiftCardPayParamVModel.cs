/*
 * Extends the base payment parameters with the gift card that is being charged.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    public class GiftCardPayParamVModel : BasePayParamVModel
    {
        /// <summary>
        /// 礼品卡
        /// </summary>
        public GiftCardVModel GiftCard { get; set; }
    }
}
