using System;

namespace DALLALIN.RMS.DTO.Member
{
    /// <summary>
    /// 积分兑换优惠券
    /// </summary> 
    public class ScoreExchangeTicketDTO
    {
        /// <summary>
        /// 兑换策略ID
        /// </summary>
        public Int32 ConversionStrategyId { get; set; }

        /// <summary>
        /// 兑换券ID
        /// </summary>
        public Int32 ConversionStrategyTicketId { get; set; }

        /// <summary>
        /// 兑换空种类ID
        /// </summary>
        public Int32 TicketTypeId { get; set; }

        /// <summary>
        /// 是否是微信优惠券
        /// </summary>
        public Int32 IsWxTicket { get; set; }

        /// <summary>
        /// 使用策略ID
        /// </summary>
        public Int32 TicketStrategyId { get; set; }
        /// <summary>
        /// 起始序列号
        /// </summary>
        public String TypeSerialNo { get; set; }

        /// <summary>
        /// 策略名称
        /// </summary>
        public String StrategyName { get; set; }

        /// <summary>
        /// 策略编码
        /// </summary>
        public String StrategySerialNo { get; set; }

        /// <summary>
        /// 优惠券种类名称
        /// </summary>
        public String TicketTypeName { get; set; }

        /// <summary>
        /// 积分兑换策略名称
        /// </summary>
        public String ConversionStrategyName { get; set; }       

        /// <summary>
        /// 兑换张数
        /// </summary>
        public Int32 TicketCount { get; set; }

        /// <summary>
        /// 兑换积分
        /// </summary>
        public Int32 Score { get; set; }

        /// <summary>
        /// 优惠券类型ID（折扣券 1；指定券：2）
        /// </summary>
        public Int32 StrategyTypeId { get; set; }
    }
}
