/*
 * Summarises one wine storage record with its ids, customer name, mobile and integer wine count.
 * Its creation and expiry times are strings rather than DateTime values.
 */
namespace DALLALIN.RMS.DTO
{
    public class WineStorageExpiredRemindView
    {
        public long SaveId { get; set; }

        public string SaveNo { get; set; }

        public string CustomerName { get; set; }

        public string Mobile { get; set; }

        public int WineNum { get; set; }

        public string CreatedOn { get; set; }

        public string ExpiredTime { get; set; }
    }
}
