/*
 * Wraps one member card ID, which stays 0 when not supplied.
 */
namespace DALLALIN.RMS.DTO.API
{
    public class GetMemberByMemberCardIdQueryModel
    {
        public int MemberCardId { get; set; }
    }
}
