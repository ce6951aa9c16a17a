/*
 * Gives a takeout merchant promotion a fixed identity, reading Id, type, type name and name from
 * one shared fixed activity record and pinning the unique id, promotion code and priority to
 * constants.
 */
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos
{
    public class MeituanTakeoutPromoVModel : BaseThirdTakeoutPromoVModel
    {
        public override long Id { get => FixedActivityData.MEITUAN_PROMO_ACTIVITY.Id; }

        /// <summary>
        /// The empty setter discards assignments, so UniqueId always reads back this constant.
        /// </summary>
        public override string UniqueId { get => "MEITUAN_MERCHANT_PROMO"; set { } }

        public override string ActivityTypeName { get => FixedActivityData.MEITUAN_PROMO_ACTIVITY.ActivityTypeName; }

        public override int ActivityType { get => FixedActivityData.MEITUAN_PROMO_ACTIVITY.ActivityType; }

        public override string Name { get => FixedActivityData.MEITUAN_PROMO_ACTIVITY.Name; }

        public override Enums.PromotionCode PromoCode { get => Enums.PromotionCode.MEITUAN_MERCHANT_PROMO; }

        public override int DefaultPriority => 0;        
    }
}
