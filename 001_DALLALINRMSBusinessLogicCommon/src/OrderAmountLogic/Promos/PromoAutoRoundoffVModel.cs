/*
 * Supplies the fixed identity of the automatic round-off promo, the rule it rounds by, and its
 * priority. Relations and scope are inherited from PromoBaseRoundoffVModel, except that pay
 * coupons are made mutually exclusive with it.
 */
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos
{
    public class PromoAutoRoundoffVModel : PromoBaseRoundoffVModel
    {
        public override long Id => FixedActivityData.POS_AUTO_ROUNDOFF.Id;
        public override PromotionCode PromoCode => PromotionCode.POS_AUTO_ROUNDOFF;
        /// <summary>
        /// Overrides the base round-off relations for pay coupons only. Member, system, activity
        /// and coupon relations stay Stackable.
        /// </summary>
        public override PromoRelationType PayCouponPromoRelationType => PromoRelationType.Mutex;
        public override int ActivityType => FixedActivityData.POS_AUTO_ROUNDOFF.ActivityType;

        public override string ActivityTypeName => FixedActivityData.POS_AUTO_ROUNDOFF.ActivityTypeName;

        public override string Name => FixedActivityData.POS_AUTO_ROUNDOFF.Name;

        /// <summary>
        /// Assignments are ignored, so UniqueId stays AUTO_ROUNDOFF.
        /// </summary>
        public override string UniqueId { get => "AUTO_ROUNDOFF"; set { } }
        /// <summary>
        /// 抹零规则
        /// </summary>
        public AutoRoundOffRule Rule { get; set; }
        /// <summary>
        /// A fixed priority of 99, against 0 for the Eleme promo.
        /// </summary>
        public override int DefaultPriority => 99;

        /// <summary>
        /// The context check always passes.
        /// </summary>
        public override bool CanApply(PromoContext context, PromoState state)
        {
            return true;
        }
    }
}
