/*
 * Holds a decimal deposit for one online order id together with its source type.
 */
namespace DALLALIN.RMS.DTO
{
    public class BookDepositViewModel
    {
        public int OlOrderId { get; set; }
        public decimal Deposit { get; set; }
        public OnlineOrderSourceType Source { get; set; }
    }
}
