/*
 * Pairs an order ID with a cash bill ID, both 64-bit.
 */
namespace DALLALIN.RMS.DTO.API
{
    public class SaveConsumptionPaySettleQueryModel
    {
        public long OrderId { get; set; }
        public long CashBillId { get; set; }
    }
}
