/*
 * Describes one promotion applied to an order item and derives a short display tag from its promo
 * code. Most setters are internal, so only code in the same assembly fills them; CouponType can be
 * set publicly. TagDescription tests PromoCode in a fixed order, returns the label of the first
 * match, and falls back to an empty string.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels
{
    /// <summary>
    /// 订单明细发生的折扣信息
    /// </summary>
    public class OrderItemPromoInfoVModel
    {
        /// <summary>
        /// 活动优惠代码
        /// </summary>
        public PromotionCode PromoCode { get; internal set; }

        /// <summary>
        ///优惠券类型 
        /// </summary>
        public int CouponType { get; set; }

        /// <summary>
        /// 优惠类型
        /// </summary>
        public OrderPromoType PromoType { get; internal set; }

        /// <summary>
        /// 活动名称
        /// </summary>
        public string ActivityName { get; internal set; }

        /// <summary>
        /// 优惠券模板Id
        /// </summary>
        public long CouponGroupId { get; internal set; }

        /// <summary>
        /// 优惠券张数
        /// </summary>
        public int CouponNum { get; internal set; }

        /// <summary>
        /// 优惠更新数量
        /// </summary>
        public decimal ItemNum { get; internal set; }

        /// <summary>
        /// 优惠更新金额
        /// </summary>
        public decimal PromoAmount { get; internal set; }

        /// <summary>
        /// 优惠值
        /// </summary>
        public decimal PromoValue { get; internal set; }

        /// <summary>
        /// 优惠描述标签
        /// </summary>
        public string TagDescription
        {
            // The four whole-order and category codes are checked first and give no per-item tag.
            get
            {
                //特殊处理的优惠类型
                if (PromoCode is PromotionCode.ACTIVITE_WHOLE_DISCOUNT or PromotionCode.POS_WHOLE_MANUAL_DISCOUNT or PromotionCode.POS_WHOLE_MANUAL_REDUCE or PromotionCode.ACTIVITE_CATEGORY_DISCOUNT)
                {
                    return string.Empty;
                }
                else if (PromoCode == PromotionCode.POS_SINGLE_MANUAL_DISCOUNT)
                {
                    // The "0.##" format drops trailing zeros and keeps at most two decimals. For
                    // example, PromoValue 8.50 shows as 手动8.5折 and PromoValue 8 shows as 手动8折.
                    return $"手动{PromoValue.ToString("0.##")}折";
                }
                else if (PromoCode == PromotionCode.POS_SINGLE_MANUAL_REDUCE)
                {
                    return $"手动减免";
                }
                else if (PromoCode == PromotionCode.POS_MANUAL_FREE)
                {
                    return $"手动赠送";
                }
                else if (PromoCode == PromotionCode.ACTIVITE_SPECIAL_PRICE)
                {
                    // When IsEquitiesCard is true, the [权益] prefix is added; without it the tag is
                    // just 特价菜.
                    return $"{(IsEquitiesCard ? "[权益]" : string.Empty)}特价菜";
                }
                else if (PromoCode == PromotionCode.ACTIVITE_MEMBER_PRICE)
                {
                    return "会员价";
                }
                else if (PromoCode == PromotionCode.ACTIVITE_MEMBER_DAY)
                {
                    return "会员日";
                }
                else if (PromoCode == PromotionCode.ACTIVITE_SINGLE_DISCOUNT)
                {
                    // For example, an equity-card activity with PromoValue 9 shows [权益]活动9折, and
                    // the same activity without the flag shows 活动9折.
                    return $"{(IsEquitiesCard ? "[权益]" : string.Empty)}活动{PromoValue.ToString("0.##")}折";
                }
                else if (PromoCode == PromotionCode.COUPON)
                {
                    // The int CouponType is cast to the coupon enum. Both discount kinds map to
                    // 折扣券, and any other value, including one that no enum member defines, gives
                    // an empty tag.
                    return (DALLALIN.RMS.Enums.Coupon.CouponType)CouponType switch
                    {
                        DALLALIN.RMS.Enums.Coupon.CouponType.Discount => "折扣券",
                        DALLALIN.RMS.Enums.Coupon.CouponType.WhichNumDiscount => "折扣券",
                        DALLALIN.RMS.Enums.Coupon.CouponType.Good => "菜品券",
                        DALLALIN.RMS.Enums.Coupon.CouponType.Voucher => "代金券",
                        _ => string.Empty
                    };
                }
                else if (PromoCode == PromotionCode.PAY_GROUP_DouYin_COUPON_PROMO ||
                         PromoCode == PromotionCode.PAY_GROUP_GaoDe_COUPON_PROMO ||
                         PromoCode == PromotionCode.PAY_GROUP_JingDong_COUPON_PROMO||
                         PromoCode == PromotionCode.PAY_GROUP_MeiTuan_COUPON_PROMO || 
                         PromoCode == PromotionCode.PAY_GROUP_TaoBao_COUPON_PROMO ||
                         PromoCode == PromotionCode.PAY_CASH_COUPON_PROMO)
                {
                    // Third-party group coupons and cash coupons show ActivityName exactly as
                    // stored, so the tag is null if it was never set.
                    return ActivityName;
                }

                // Any promo code not handled above gets no tag.
                return string.Empty;
            }
        }

        /// <summary>
        /// 权益卡活动
        /// </summary>
        public bool IsEquitiesCard { get; internal set; }
    }
}
