/*
 * Links a member card ID to one consumption ID.
 */
namespace DALLALIN.RMS.DTO.API
{
    public class SetMemberCardQueryModel
    {
        public int MemberCardId { get; set; }
        public long ConsumptionId { get; set; }
    }
}
