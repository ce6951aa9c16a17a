/*
 * Defines the manual round-off promotion: its id, names and activity type come from the
 * POS_MANUAL_ROUNDOFF fixed data, and the rounding work itself is inherited from
 * PromoBaseRoundoffVModel.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos
{
    public class PromoManualRoundoffVModel : PromoBaseRoundoffVModel
    {
        public override long Id => FixedActivityData.POS_MANUAL_ROUNDOFF.Id;
        public override PromotionCode PromoCode => PromotionCode.POS_MANUAL_ROUNDOFF;
        /// <summary>
        /// Pay coupons are declared mutex with this promotion.
        /// </summary>
        public override PromoRelationType PayCouponPromoRelationType => PromoRelationType.Mutex;

        public override int ActivityType => FixedActivityData.POS_MANUAL_ROUNDOFF.ActivityType;
        public override string ActivityTypeName => FixedActivityData.POS_MANUAL_ROUNDOFF.ActivityTypeName;
        public override string Name => FixedActivityData.POS_MANUAL_ROUNDOFF.Name;
        /// <summary>
        /// The setter ignores its value, so UniqueId stays fixed for every instance.
        /// </summary>
        public override string UniqueId { get => "MANUAL_ROUNDOFF"; set { } }

        public override int DefaultPriority { get => 0; }

        /// <summary>
        /// The context check always passes, so this promotion is never turned away at that stage.
        /// </summary>
        public override bool CanApply(PromoContext context, PromoState state)
        {
            return true;
        }

    }
}
