/*
 * Describes one refund record by its id, status code, amount, refund and trade numbers, payment
 * serial, platform code and payment id.
 */
namespace DALLALIN.RMS.DTO
{
    using System;

    [Serializable]
    public class UndisposedRefundViewModel
    {
        public int RefundId { get; set; }
        public int RefundStatus { get; set; }
        public decimal RefundMoney { get; set; }
        public string RefundTradeNo { get; set; }
        public string TradeOrderNo { get; set; }
        public string PaySerialNum { get; set; }
        public int PayPlatform { get; set; }
        public long PaymentId { get; set; }
    }
}
