/*
 * Supplies the fixed identity of the Eleme takeout promo. All of the apply logic is inherited from
 * BaseThirdTakeoutPromoVModel.
 */
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos
{
    public class ElemeTakeoutPromoVModel : BaseThirdTakeoutPromoVModel
    {
        /// <summary>
        /// Id, names and activity type come from the TAOBAO_PROMO_ACTIVITY fixed data, while
        /// PromoCode is ELEME_PROMO.
        /// </summary>
        public override long Id => FixedActivityData.TAOBAO_PROMO_ACTIVITY.Id;

        /// <summary>
        /// The setter discards assignments, so UniqueId always reads ELEME_PROMO.
        /// </summary>
        public override string UniqueId { get => "ELEME_PROMO"; set { } }

        public override string ActivityTypeName => FixedActivityData.TAOBAO_PROMO_ACTIVITY.ActivityTypeName;

        public override int ActivityType => FixedActivityData.TAOBAO_PROMO_ACTIVITY.ActivityType;

        public override string Name => FixedActivityData.TAOBAO_PROMO_ACTIVITY.Name;

        public override PromotionCode PromoCode => PromotionCode.ELEME_PROMO;

        public override int DefaultPriority => 0;
    }
}
