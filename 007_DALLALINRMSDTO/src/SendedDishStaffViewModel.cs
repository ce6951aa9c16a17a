/*
 * Pairs a staff id and name with a decimal amount.
 */
namespace DALLALIN.RMS.DTO
{
    public class SendedDishStaffViewModel
    {
        public int StaffId { get; set; }

        public string StaffName { get; set; }

        public  decimal Amount { get; set; }
    }
}
