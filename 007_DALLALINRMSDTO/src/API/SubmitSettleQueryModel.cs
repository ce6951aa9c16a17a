/*
 * Names an order and a cash bill to settle, with a decimal invoice amount and an integer settle
 * mode.
 */
namespace DALLALIN.RMS.DTO.API
{
    public class SubmitSettleQueryModel
    {
        public long OrderId { get; set; }

        public long CashBillId { get; set; }

        /// <summary>
        /// 发票金额
        /// </summary>
        public decimal InvoiceAmount { get; set; }

        /// <summary>
        /// 平摊
        /// </summary>
        public int SettleMode { get; set; }
    }
}
