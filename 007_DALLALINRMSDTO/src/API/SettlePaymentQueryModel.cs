namespace DALLALIN.RMS.DTO.API
{
    /// <summary>
    /// One payment made against an order. Member, card and ticket IDs are ints, so 0 stands for
    /// "not given".
    /// </summary>
    public class SettlePaymentQueryModel
    {
        /// <summary>
        /// 支付方式
        /// </summary>
        public int PaymentPatternId { get; set; }

        /// <summary>
        /// 订单ID
        /// </summary>
        public long OrderId { get; set; }

        /// <summary>
        /// 挂账金额
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 会员ID
        /// </summary>
        public int MemberId { get; set; }

        /// <summary>
        /// Card used for member payments.
        /// </summary>
        public int MemberCardId { get; set; }
        /// <summary>
        /// 使用的会员券ID
        /// </summary>
        public int TicketId { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 记账授权人
        /// </summary>
        public int CreditUserId { get; set; }

        /// <summary>
        /// 会员挂账标识
        /// </summary>
        public bool IsMemberCredit { get; set; }

        /// <summary>
        /// 结账实收金额，用于处理挂账金额大于应收时的情况，默认为0传入账单金额
        /// </summary>
        public decimal SaleIncomeAmount { get; set; }

        /// <summary>
        /// 支付后账单可以继续点菜，继续结账
        /// </summary>
        public bool IsPayToOrder { get; set; }

        /// <summary>
        /// 赠送的固定次数券次数
        /// </summary>
        public uint FixedTicketCount { get; set; }
    }
}
