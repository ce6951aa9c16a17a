/*
 * Per-item manual discount parameters. It adds the item group flags to act on and a
 * discount-or-reduce type, then maps that type to a promotion code and its display name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    /// <summary>
    /// 菜品手动折扣参数
    /// </summary>
    public class ManualItemDiscountParamVModel : ManualDiscountParamVModel
    {
        public List<string> GroupUniFlags { get; set; }
        public DiscountType Type { get; set; }

        /// <summary>
        /// 折扣对应单品手工折扣，减免对应单品手工减免
        /// </summary>
        public Enums.PromotionCode GetPromMotionCode()
        {
            // Any Type other than Discount, including an unset 0, yields the reduce code.
            return Type == DiscountType.Discount ? Enums.PromotionCode.POS_SINGLE_MANUAL_DISCOUNT : Enums.PromotionCode.POS_SINGLE_MANUAL_REDUCE;
        }

        public string GetPromoName()
        {
            // The name comes from ConsumptionLogic, for the code that GetPromMotionCode picks.
            return ConsumptionLogic.GetPromoName(GetPromMotionCode());
        }

        /// <summary>
        /// 折扣率或减免金额
        /// </summary>
        public decimal GetPromoValue()
        {
            // The value is returned unchanged; Type decides whether it is read as a rate or a
            // money amount.
            return DiscountOrAmount;
        }

        /// <summary>
        /// This nested enum is its own type, so it cannot be used as the order-level DiscountType
        /// without a cast.
        /// </summary>
        public enum DiscountType
        {
            [Description("折扣")]
            Discount = 1,
            [Description("减免")]
            Reduce = 2,
        }
    }
}
