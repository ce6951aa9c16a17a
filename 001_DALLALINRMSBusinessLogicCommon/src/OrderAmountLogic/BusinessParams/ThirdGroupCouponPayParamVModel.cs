/*
 * Payment parameters for third-party group coupons: the coupon details, the counts used and
 * available, single and multiple coupon codes, the platform, the coupon item id and a verify
 * request id.
 */
using System.Collections.Generic;
using DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    public class ThirdGroupCouponPayParamVModel : BasePayParamVModel
    {
        public ThirdGroupCouponPayExtraVModel CouponInfo { get; set; }
        public int UsedCouponNum { get; set; }
        public int AvailableNum { get; set; }
        /// <summary>
        /// The list form of the codes, held alongside the single CouponCode below.
        /// </summary>
        public List<string> CouponCodes { get; set; }
        public string CouponCode { get; set; }
        public ThirdPlatformType PlatformType { get; set; }
        public string ThirdCouponItemId { get; set; }
        public string VerifyRequestId { get; set; }
    }
}
