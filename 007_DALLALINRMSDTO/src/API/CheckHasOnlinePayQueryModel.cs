/*
 * Asks, by order ID and third-party payment type, about online payment.
 */
namespace DALLALIN.RMS.DTO.API
{
    public class CheckHasOnlinePayQueryModel
    {
        public long OrderId { get; set; }
        public int ThirdPaymentType { get; set; }
    }
}
