/*
 * Names the member card and order for a settle amount calculation, plus a pay-to-order flag.
 */
namespace DALLALIN.RMS.DTO.API
{
    public class CalculateMemberSettleAmountQueryModel
    {
        public int MemberCardId { get; set; }

        public long OrderId { get; set; }

        public bool IsPayToOrder { get; set; }
    }
}
