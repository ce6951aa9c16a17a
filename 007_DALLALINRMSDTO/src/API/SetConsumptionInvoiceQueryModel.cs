/*
 * Sets a decimal invoice amount on one consumption by ID.
 */
namespace DALLALIN.RMS.DTO.API
{
    public class SetConsumptionInvoiceQueryModel
    {
        public long ConsumptionId { get; set; }
        public decimal InvoiceAmount { get; set; }
    }
}
