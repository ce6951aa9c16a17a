/*
 * Makes a customer voucher payment's sharing follow its coupon config, with a fixed default
 * priority of 14.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.PayPromo
{
    /// <summary>
    /// 代金券
    /// </summary>
    public class CustomerVoucherCouponPayVModel : BaseCustomerCouponPayVModel
    {
        /// <summary>
        /// Shared only when Coupon and its PreferentialConfig exist and IsOtherDiscountShare is
        /// true. Any missing link, false or null gives Mutex, and the next three lines follow the
        /// same rule.
        /// </summary>
        public override PromoRelationType MemberPromoRelationType => Coupon?.PreferentialConfig?.IsOtherDiscountShare == true ? PromoRelationType.Shared : PromoRelationType.Mutex;
        public override PromoRelationType CouponPromoRelationType => Coupon?.PreferentialConfig?.IsOtherDiscountShare == true ? PromoRelationType.Shared : PromoRelationType.Mutex;
        public override PromoRelationType ActivityPromoRelationType => Coupon?.PreferentialConfig?.IsOtherDiscountShare == true ? PromoRelationType.Shared : PromoRelationType.Mutex;
        public override PromoRelationType SystemPromoRelationType => Coupon?.PreferentialConfig?.IsOtherDiscountShare == true ? PromoRelationType.Shared : PromoRelationType.Mutex;
        /// <summary>
        /// Pay coupons stay Shared whatever the config says.
        /// </summary>
        public override PromoRelationType PayCouponPromoRelationType => PromoRelationType.Shared;
        /// <summary>
        /// 优惠优先级（固定）：默认14
        /// </summary>
        public override int DefaultPriority => 14;
    }
 
}
