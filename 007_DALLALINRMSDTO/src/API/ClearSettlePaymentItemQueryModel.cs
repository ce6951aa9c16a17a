/*
 * Names an order, one payment on it and a decimal amount.
 */
namespace DALLALIN.RMS.DTO.API
{
    public class ClearSettlePaymentItemQueryModel
    {
        public long OrderId { get; set; }

        public long PaymentId { get; set; }

        public decimal Amount { get; set; }
    }
}
