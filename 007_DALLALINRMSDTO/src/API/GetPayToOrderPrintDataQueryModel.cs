/*
 * Names a pre-consumption ID and a cash bill ID, both 64-bit.
 */
namespace DALLALIN.RMS.DTO.API
{
    public class GetPayToOrderPrintDataQueryModel
    {
        public long PreConsumptionId { get; set; }
        public long CashBillId { get; set; }
    }
}
