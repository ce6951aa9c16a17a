/*
 * Pairs an Int32 score threshold with a Decimal deduction amount, and no rule linking them is
 * enforced here.
 */
using System;

namespace DALLALIN.RMS.DTO.Member
{
    public class ConversionStraRechargeDetailDTO
    {
        /// <summary>
        /// 满足积分数
        /// </summary>
        public Int32 ConversionScore { get; set; }

        /// <summary>
        /// 抵扣金额
        /// </summary>
        public Decimal ConversionMoney { get; set; }        
    }
}
