/*
 * Drives promotion calculation for ConsumptionLogic: activity, coupon and manual promos first,
 * then each manual round-off promo, then order-level promos. It also rebuilds promo mutex
 * relations from the stored rule config before member coupons are handled. The config field is
 * kept out of MessagePack serialization by IgnoreMember.
 */
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionRule;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using MessagePack;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{
    public partial class ConsumptionLogic
    {
        /// <summary>
        /// 优惠规则配置（SetPromoActivity 传入，互斥规则重建时使用）
        /// </summary>
        [IgnoreMember]
        private DiscountOrderRuleConfig orderRuleConfig;

        /// <summary>
        /// 优惠计算入口：活动、券与手工优惠，再分摊手工抹零，最后分摊支付优惠
        /// </summary>
        private void CalcPromoPriceEntry()
        {
            CalcPromos();
            // The matching promos are copied with ToList, so the loop iterates a separate list
            // rather than ConsumptionPromos itself; with no manual round-off promo, nothing is
            // applied between the two other steps.
            foreach (var promo in ConsumptionPromos.Where(p => p.PromoCode == PromotionCode.POS_MANUAL_ROUNDOFF).ToList())
            {
                ApplyRoundOffPromo(promo);
            }
            CalcOrderPromos();
        }

        /// <summary>
        /// 优惠分摊明细转为菜品/费用上的优惠记录
        /// </summary>
        private static ItemPromoExtraVModel CastToPromoExtraVM(ConsumptionPromoData promo, ItemPromoVModel promoItem)
        {
            // Only coupon promos are marked as coupons and target their coupon template id; every
            // other promo type is recorded as an activity that targets ActivityId.
            bool isCoupon = promo.PromoType == OrderPromoType.Coupon;
            return new ItemPromoExtraVModel
            {
                Name = promo.PromoName,
                Amount = promoItem.PromoAmount,
                Type = isCoupon ? (int)PromoReplaceType.Coupon : (int)PromoReplaceType.Activity,
                TargetId = isCoupon ? promo.CouponTemplateId : promo.ActivityId,
            };
        }

        /// <summary>
        /// 是否加工项（加料、做法、打包盒）的优惠分摊
        /// </summary>
        private static bool IsCompItem(ItemPromoVModel promoItem)
        {
            return promoItem.ItemType is OrderDishItemType.Feeding or OrderDishItemType.Cooking or OrderDishItemType.PackingBox;
        }

        /// <summary>
        /// 是否会员支付（会员卡储值或积分）
        /// </summary>
        private static bool IsMemberPay(ConsumptionPayVModel pay)
        {
            return pay.Pay.PaymentPatternType is PaymentPatternType.MemberCard or PaymentPatternType.MemberScorePay;
        }

        /// <summary>
        /// 互斥规则：按优惠规则重建优惠关系，再按优先级处理会员优惠券
        /// </summary>
        private void DealPromoMutexRules()
        {
            // The resolver is rebuilt from orderRuleConfig and promoPriorityRule before member
            // coupons are handled; when MemberCoupons is null, only the rebuild happens.
            BuildRelationResolver(orderRuleConfig, promoPriorityRule);
            if (MemberCoupons != null)
            {
                DealMemberCoupon(MemberCoupons);
            }
        }
    }
}
