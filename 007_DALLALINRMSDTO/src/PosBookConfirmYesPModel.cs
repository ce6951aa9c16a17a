/*
 * Carries an online order id and an integer yesNo value.
 */
namespace DALLALIN.RMS.DTO
{
    public class PosBookConfirmYesPModel
    {
        public uint OnlineOrderId { get; set; }
        public int yesNo { get; set; }
    }
}
