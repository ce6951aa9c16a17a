using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 押金单打印的一笔押金支付
    /// </summary>
    [Serializable]
    public class DepositPaymentData
    {
        /// <summary>
        /// 付款方式
        /// </summary>
        public string PaymentName { get; set; }

        /// <summary>
        /// 支付时间
        /// </summary>
        public DateTime PayTime { get; set; }

        /// <summary>
        /// 支付金额
        /// </summary>
        public decimal PayAmount { get; set; }

        /// <summary>
        /// 已退金额
        /// </summary>
        public decimal RefundAmount { get; set; }

        /// <summary>
        /// 剩余金额
        /// </summary>
        public decimal RemainAmount { get; set; }
    }
}
