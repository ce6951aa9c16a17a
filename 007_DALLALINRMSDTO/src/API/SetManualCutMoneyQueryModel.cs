/*
 * Names an order and the decimal amount to cut manually.
 */
namespace DALLALIN.RMS.DTO.API
{
    public class SetManualCutMoneyQueryModel
    {
        public long OrderId { get; set; }
        public decimal Amount { get; set; }
    }
}
