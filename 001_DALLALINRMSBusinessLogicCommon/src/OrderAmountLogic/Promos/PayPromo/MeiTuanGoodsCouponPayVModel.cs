/*
 * Makes a goods coupon payment Shared with all five relation kinds, independent of coupon
 * settings, with a fixed default priority of 2.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.PayPromo
{
    /// <summary>
    /// 美团团购券
    /// </summary>
    public class MeiTuanGoodsCouponPayVModel : BaseThridGroupCouponPayVModel
    {
        public override PromoRelationType MemberPromoRelationType => PromoRelationType.Shared;
        public override PromoRelationType CouponPromoRelationType => PromoRelationType.Shared;
        public override PromoRelationType ActivityPromoRelationType => PromoRelationType.Shared;
        public override PromoRelationType SystemPromoRelationType => PromoRelationType.Shared;
        public override PromoRelationType PayCouponPromoRelationType => PromoRelationType.Shared;

        /// <summary>
        /// 优惠优先级（固定）：默认2
        /// </summary>
        public override int DefaultPriority => 2;

        /// <summary>
        /// The matching voucher class returns this same PromoCode, so among these members only the
        /// priorities, 2 here and 6 there, differ.
        /// </summary>
        public override PromotionCode PromoCode => PromotionCode.PAY_GROUP_MeiTuan_COUPON_PROMO;
    }
 
}
