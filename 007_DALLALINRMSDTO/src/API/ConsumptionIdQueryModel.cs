/*
 * Wraps one 64-bit consumption ID, which stays 0 when not supplied.
 */
namespace DALLALIN.RMS.DTO.API
{
    public class ConsumptionIdQueryModel
    {
        public long ConsumptionId { get; set; }
    }
}
