using System;

namespace DALLALIN.RMS.DTO.Member
{
    /// <summary>
    /// ConversionCount set to 0 means no daily limit, so any check against it has to treat 0 as
    /// unlimited and not as a cap of zero.
    /// </summary>
    public class MemberConversionStrategyTicketDTO
    {        
        public Int32 TicketStrategyId { get; set; }

        /// <summary>
        /// 票类ID
        /// </summary>                
        public Int32 TicketTypeId { get; set; }

        /// <summary>
        /// 可兑换票数
        /// </summary>                
        public Int32 TicketCount { get; set; }

        /// <summary>
        /// 消费积分
        /// </summary>                
        public Int32 Score { get; set; }

        /// <summary>
        /// 每天限制兑换张数（0为不限制）
        /// </summary>                
        public Int32 ConversionCount { get; set; }

        /// <summary>
        /// 消费后满足张数要求
        /// </summary>                
        public Int32 UseScore { get; set; }        
    }
}
