using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.DTO.DataDTO
{
    /// <summary>
    /// 会员充值对象
    /// </summary>
    public class MemberRechargeDTO
    {
        /// <summary>
        /// 充值金额
        /// </summary>		
        public decimal Amount { get; set; }

        /// <summary>
        /// 赠送金额
        /// </summary>		
        public decimal PresentAmount { get; set; }

        /// <summary>
        /// 赠送的发票金额
        /// </summary>		
        public decimal InvoiceAmount { get; set; }

        /// <summary>
        /// 赠送券策略ID  
        /// </summary>		
        public int TicketStrategyId { get; set; }

        /// <summary>
        /// 充值优惠策略
        /// </summary>		
        public int RechargeStrategyId { get; set; }

        /// <summary>
        /// 赠送的券类型
        /// </summary>		
        public int TicketTypeId { get; set; }

        /// <summary>
        /// 赠送的券的张数
        /// </summary>		
        public int TicketCount { get; set; }

        /// <summary>
        /// 会员ID字段
        /// </summary>		
        public int MemberId { get; set; }

        /// <summary>
        /// 会员卡ID字段
        /// </summary>	
        public int MemberCardId { get; set; }

        /// <summary>
        /// 支付方式ID字段
        /// </summary>	
        public int PaymentPatternId { get; set; }

        /// <summary>
        /// 优惠方式  -- 滞纳金处理--代表滞纳金金额
        /// </summary>	
        public int PresentType { get; set; }

    
        /// <summary>
        /// 操作人ID字段
        /// </summary>	
        public int StaffId { get; set; }

        /// <summary>
        /// 一卡通充值记录id(用于充值撤销，少量的误差)
        /// </summary>
        public int MemRechargeRecordId { get; set; }

        /// <summary>
        /// 一卡通充值记录编码(用于充值撤销)
        /// </summary>
        public string MemRechargeRecordNo { get; set; }

        /// <summary>
        /// 终端ID字段
        /// </summary>
        public int TerminalId { get; set; }

        /// <summary>
        /// 指定打印模板字段
        /// </summary>
        public int FormatMasterId { get; set; }

        /// <summary>
        /// 交易订单编号
        /// </summary>
        public string TradeOrderNo { get; set; }

        /// <summary>
        /// 交易流水编号
        /// </summary>
        public string PaySerialNum { get; set; }

        /// <summary>
		/// 充值备注
		/// </summary>	
        public string RechargeMemo { get; set; }

        /// <summary>
        /// 优惠包ID
        /// </summary>	
        public uint TicketPackageId { get; set; }

        /// <summary>
        /// 业务类型(用于报表统计区分是次卡充值还是一般会员充值)
        /// </summary>	
        public int BusinessType { get; set; }

        /// <summary>
        /// 业务员ID
        /// </summary>	
        public int SalerId { get; set; }

        /// <summary>
        /// 预存赠送活动ID
        /// </summary>	
        public uint RechargeRewardActivityId { get; set; }
    }
}
