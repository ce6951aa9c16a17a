
/*
 * Carries three IDs: a 64-bit consumption ID and 32-bit member card and member IDs.
 */
namespace DALLALIN.RMS.DTO.API
{
    /// <summary>
    /// 查询会员券抵扣数量
    /// </summary>
    public class MemberTicketCountQueryModel
    {
        public long ConsumptionId { get; set; }
        public int MemberCardId { get; set; }
        public int MemberId { get; set; }
    }
}
