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
        /// <summary>
        /// Discount targets are selected by group unique flags. Type decides whether
        /// DiscountOrAmount is read as a rate or as an amount.
        /// </summary>
        public List<string> GroupUniFlags { get; set; }
        public DiscountType Type { get; set; }

        /// <summary>
        /// Members start at 1, so an unset value of 0 matches neither Discount nor Reduce.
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
