using System;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// 账单结算所需信息
    /// </summary>
    public class ConsumptionSettlement
    {
        /// <summary>
        /// 账单Id
        /// </summary>
        public string ConsumptionId { get; set; }

        /// <summary>
        /// 账单单号
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// RMS与外部系统的关系Id
        /// </summary>
        public string MapId { get; set; }

        /// <summary>
        /// 销售日期
        /// </summary>
        public DateTime SaleDate { get; set; }

        /// <summary>
        /// 总数量(总菜品份数)
        /// </summary>
        public decimal TotalItemCount { get; set; }

        /// <summary>
        /// 总金额
        /// </summary>
        public decimal TotalAmount { get; set; }

        /// <summary>
        /// 总折扣金额
        /// </summary>
        public decimal DiscountAmount { get; set; }

        /// <summary>
        /// 现金
        /// </summary>
        public decimal CashAmount { get; set; }

        /// <summary>
        /// 银行卡
        /// </summary>
        public decimal BankAmount { get; set; }

        /// <summary>
        /// 券
        /// </summary>
        public decimal TicketAmount { get; set; }

        /// <summary>
        /// 实际金额，用实际金额做账单的支付金额
        /// </summary>
        public decimal ActuallyAmount { get; set; }

        /// <summary>
        /// 其它
        /// </summary>
        public decimal OtherAmount { get; set; }

        /// <summary>
        /// 营业日期
        /// </summary>
        public DateTime BusinessDate { get; set; }
    }
}
