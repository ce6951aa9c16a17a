/*
 * Carries a consumption ID with its payment IDs held as one string.
 */
namespace DALLALIN.RMS.DTO.API
{
    public class CheckAutoInputOnlinePayQueryModel
    {
        public long ConsumptionId { get; set; }
        public string HasPaymentIds { get; set; }
    }
}
