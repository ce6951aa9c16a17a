namespace DALLALIN.RMS.DTO
{
    using System;

    /// <summary>
    /// Details of a barcode scan payment that failed, kept so that it can be followed up.
    /// </summary>
    public class ScanbarPayErrorViewModel
    {
        /// <summary>
        /// 收银终端ID
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// web生成的第三方交易订单号
        /// </summary>
        public string OutTradeNo { get; set; }

        /// <summary>
        /// 交易金额
        /// </summary>
        public decimal TradeMoney { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 消费单Id
        /// </summary>
        public long ConsumptionId { get; set; }

        /// <summary>
        /// 第三方金额流水记录ID
        /// </summary>
        public long OnlinePayId { get; set; }
    }
}
