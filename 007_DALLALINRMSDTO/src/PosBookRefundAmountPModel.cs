using System;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Deposit refund request. BusinessDate is a DateTime here, while PosBookPModel stores it as a
    /// string, so convert it when copying between the two.
    /// </summary>
    public class PosBookRefundAmountPModel
    {
        /// <summary>
        /// 预定ID
        /// </summary>
        public uint OnlineOrderId { get; set; }
        /// <summary>
        /// 退款金额
        /// </summary>
        public decimal Deposit { get; set; }
        /// <summary>
        /// 终端号
        /// </summary>
        public int TerminalId { get; set; }
        /// <summary>
        /// 支付方式
        /// </summary>
        public uint PayMentPatternId { get; set; }
        /// <summary>
        /// 操作员
        /// </summary>
        public uint OperatorId { get; set; }
        /// <summary>
        /// 营业日
        /// </summary>
        public DateTime BusinessDate { get; set; }
    }
}
