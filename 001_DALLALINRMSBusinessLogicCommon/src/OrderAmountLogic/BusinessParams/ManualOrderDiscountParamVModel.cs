/*
 * Whole-order manual discount parameters: the target order id, a force flag, and a nested discount
 * or reduce type.
 */
using System;
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    /// <summary>
    /// 整单手动折扣参数
    /// </summary>
    public class ManualOrderDiscountParamVModel : ManualDiscountParamVModel
    {
        public bool IsForce { get; set; }
        public long OrderId { get; set; }
        public DiscountType Type { get; set; }

        /// <summary>
        /// The values match the item-level DiscountType, but the two enums are separate types.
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
