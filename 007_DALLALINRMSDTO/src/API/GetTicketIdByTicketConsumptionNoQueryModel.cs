/*
 * Wraps one consumption number, kept as a string rather than a number.
 */
namespace DALLALIN.RMS.DTO.API
{
    public class GetTicketIdByTicketConsumptionNoQueryModel
    {
        public string ConsumptionNo { get; set; }
    }
}
