/*
 * Names the consumption and member whose tickets are requested.
 */
namespace DALLALIN.RMS.DTO.API
{
    public class GetMemberTicketsQueryModel
    {
        public long ConsumptionId { get; set; }
        public int MemberId { get; set; }
    }
}
