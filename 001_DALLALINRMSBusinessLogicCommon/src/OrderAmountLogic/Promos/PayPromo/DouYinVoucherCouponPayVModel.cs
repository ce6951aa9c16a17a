/*
 * Makes a voucher coupon payment Shared with all five relation kinds, unlike the customer voucher
 * whose sharing follows its config, with a fixed default priority of 6.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.PayPromo
{
    /// <summary>
    /// 抖音代金券
    /// </summary>
    public class DouYinVoucherCouponPayVModel : BaseThridGroupCouponPayVModel
    {
        public override PromoRelationType MemberPromoRelationType => PromoRelationType.Shared;
        public override PromoRelationType CouponPromoRelationType => PromoRelationType.Shared;
        public override PromoRelationType ActivityPromoRelationType => PromoRelationType.Shared;
        public override PromoRelationType SystemPromoRelationType => PromoRelationType.Shared;
        public override PromoRelationType PayCouponPromoRelationType => PromoRelationType.Shared;
        /// <summary>
        /// Same PromoCode as the goods coupon class for this platform, whose default priority is 2.
        /// </summary>
        public override PromotionCode PromoCode => PromotionCode.PAY_GROUP_DouYin_COUPON_PROMO;

        
        /// <summary>
        /// 优惠优先级（固定）：默认6
        /// </summary>
        public override int DefaultPriority => 6;
    }
}
