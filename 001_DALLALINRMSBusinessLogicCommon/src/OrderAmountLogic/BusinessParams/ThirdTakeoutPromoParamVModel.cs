/*
 * Pairs a promotion amount with its promotion code, for third-party takeout orders.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    public class ThirdTakeoutPromoParamVModel
    {
        public decimal Amount { get; set; }
        public PromotionCode PromoCode { get; set; }
    }
}
