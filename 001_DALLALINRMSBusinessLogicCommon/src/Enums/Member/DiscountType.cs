using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member
{
    /// <summary>
    /// 优惠类型
    /// </summary>
    public enum DiscountType
    {
        /// <summary>
        /// 权益卡
        /// </summary>
        [Description("付费权益卡")]
        EquitiesCard = 1,
        #region 手动优惠
        /// <summary>
        /// POS整单折扣
        /// </summary>
        [Description("手动整单优惠")]
        PosWholeDiscount = 10,
        /// <summary>
        /// POS单品折扣
        /// </summary>
        [Description("手动单品优惠")]
        PosSingleDiscount = 11,
        #endregion
        #region 会员优惠
        /// <summary>
        /// 会员会员优惠
        /// </summary>
        /// <remarks>
        /// 会员价️️、会员日
        /// </remarks>
        [Description("会员价/会员日")]
        MemberActivity = 20,
        #endregion
        /// <summary>
        /// Values are grouped by tens: 1 is the paid equity card, 10-11 are manual discounts, 20 is
        /// member price or member day, 21 is promotion activity, and 30-37 are coupons, including
        /// group-buy and deduction coupons. PromotionActivity has no summary and sits between the
        /// member and coupon regions.
        /// </summary>
        [Description("促销活动")]
        PromotionActivity = 21,
        #region 优惠券
        /// <summary>
        /// 代金券
        /// </summary>
        [Description("代金券")]
        CouponVoucher = 30,
        /// <summary>
        /// 折扣券
        /// </summary>
        /// <remarks>
        /// 全部/最高价/最低价
        /// </remarks>
        [Description("折扣券")]
        CouponDiscount = 31,
        /// <summary>
        /// 商品券
        /// </summary>
        [Description("商品券")]
        CouponGood = 32,
        /// <summary>
        /// 第N份折扣券
        /// </summary>
        [Description("第N份折扣券")]
        CouponNthDiscount = 33,

        /// <summary>
        /// 团购商品券
        /// </summary>
        [Description("团购商品券")]
        GroupGoodCoupon = 34,

        /// <summary>
        /// 团购代金券
        /// </summary>
        [Description("团购代金券")]
        GroupVoucherCoupon = 35,

        /// <summary>
        /// 抵用商品券
        /// </summary>
        [Description("抵用商品券")]
        DeductionGoodCoupon = 36,

        /// <summary>
        /// 抵用代金券
        /// </summary>
        [Description("抵用代金券")]
        DeductionVoucherCoupon = 37
        #endregion
    }
}
