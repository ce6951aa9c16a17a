/*
 * Shared base for round-off promos. It is typed as a System promo, stacks with member, system,
 * activity and coupon promos, applies to every row of the whole order without scope limits, and is
 * never switched on automatically by channel. It records the order amount before rounding and the
 * amount removed.
 */
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos
{
    public abstract class PromoBaseRoundoffVModel : PromoBaseVModel
    {
        /// <summary>
        /// PayCouponPromoRelationType is not overridden here, so it comes from PromoBaseVModel
        /// unless a subclass sets it.
        /// </summary>
        public override PromoRelationType MemberPromoRelationType => PromoRelationType.Stackable;
        public override PromoRelationType SystemPromoRelationType => PromoRelationType.Stackable;
        public override PromoRelationType ActivityPromoRelationType => PromoRelationType.Stackable;
        public override PromoRelationType CouponPromoRelationType => PromoRelationType.Stackable;
        /// <summary>
        /// CurrentPromoType, which ResolveRelation reads, and PType both report System.
        /// </summary>
        public override OrderPromoType CurrentPromoType => OrderPromoType.System;

        /// <summary>
        /// A fixed value of 99 is shared by every round-off promo.
        /// </summary>
        public override long EquitiesCardId => 99;

        public override OrderPromoType PType => OrderPromoType.System;

        /// <summary>
        /// 抹零作用于整单，不按菜品筛选
        /// </summary>
        public override bool CanApply(OrderData order, IOrderItem item) => true;

        /// <summary>
        /// 抹零不受会员、渠道与日期范围限制
        /// </summary>
        public override bool CanApplyByScope(OrderData order, MemberPayStatus memberPayStatus, CardVModel cardInfo, List<DateTime> holidays) => true;

        /// <summary>
        /// 抹零由收银按抹零规则或手工添加，不随渠道自动生效
        /// </summary>
        public override bool IsAutoUse(ChannelType channelType) => false;

        /// <summary>
        /// 抹零前订单金额
        /// </summary>
        public decimal OriginAmount { get; set; }

        /// <summary>
        /// 抹掉金额【负数】
        /// </summary>
        public decimal RoundoffAmount { get; set; }
    }
}
