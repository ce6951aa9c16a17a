/*
 * Names a consumption to reverse settlement on and a reason ID.
 */
namespace DALLALIN.RMS.DTO.API
{
    public class ReverseSettleQueryModel
    {
        public long ConsumptionId { get; set; }
        public int ReasonId { get; set; }
    }
}
