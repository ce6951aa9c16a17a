/*
 * Identifies one online payment by ID, plus a pay-to-order flag.
 */
namespace DALLALIN.RMS.DTO.API
{
    public class CheckOnlinePayResultQueryModel
    {
        public long OnlinePayId { get; set; }
        public bool IsPayToOrder { get; set; }
    }
}
