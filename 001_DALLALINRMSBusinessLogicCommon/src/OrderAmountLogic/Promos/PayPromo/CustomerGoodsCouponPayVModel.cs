/*
 * Makes a customer gift coupon payment Shared with member, coupon, activity, system and pay-coupon
 * promotions regardless of the coupon's own settings, with a fixed default priority of 3.
 */
using DALLALIN.RMS.Enums.Coupon;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.PayPromo
{
    /// <summary>
    /// 实操赠送券
    /// </summary> 
    public class CustomerGoodsCouponPayVModel : BaseCustomerCouponPayVModel
    {
        /// <summary>
        /// Unlike the customer voucher class, none of these reads IsOtherDiscountShare.
        /// </summary>
        public override PromoRelationType MemberPromoRelationType => PromoRelationType.Shared;
        public override PromoRelationType CouponPromoRelationType => PromoRelationType.Shared;
        public override PromoRelationType ActivityPromoRelationType => PromoRelationType.Shared;
        public override PromoRelationType SystemPromoRelationType => PromoRelationType.Shared;
        public override PromoRelationType PayCouponPromoRelationType => PromoRelationType.Shared;
        /// <summary>
        /// 优惠优先级（固定）：默认3
        /// </summary>
        public override int DefaultPriority => 3;
    }
 
}
