/*
 * Carries what starting an online payment against an order needs, with the amount kept as decimal
 * for exact money values.
 */
namespace DALLALIN.RMS.DTO.API
{
    public class BeginOnlinePayQueryModel
    {
        public long OrderId { get; set; }

        public int ThirdPaymentType { get; set; }

        public int PaymentPatternId { get; set; }

        public decimal Amount { get; set; }

        public string BarCode { get; set; }

        public bool IsPayToOrder { get; set; }
    }
}
