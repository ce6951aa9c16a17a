/*
 * Names an order, a discount scheme ID and a reason ID.
 */
namespace DALLALIN.RMS.DTO.API
{
    public class ApplyDiscountSchemeQueryModel
    {
        public long OrderId { get; set; }
        public int SchemeId { get; set; }
        public int ReasonId { get; set; }
    }
}
