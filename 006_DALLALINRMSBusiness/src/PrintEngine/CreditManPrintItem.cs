/*
 * Collects the non-blank PaymentTypeCreditMan values from every payment pattern in the data source
 * and joins them with commas, instead of using the key lookup.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class CreditManPrintItem : BasePrintItem
    {
        public override string ItemKey => "CreditMan";

        public CreditManPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }

        protected override object GetOriginalValue()
        {
            string creditMan = string.Empty;

            PrintPage.DataSource.ListPaymentPattern.ForEach(p =>
            {
                if (!string.IsNullOrWhiteSpace(p.PaymentTypeCreditMan))
                {
                    creditMan += p.PaymentTypeCreditMan + ",";
                }
            });
            // Drops the trailing comma, so "A", a blank and "B" give "A,B"; when there are no
            // names the result is an empty string.
            return creditMan.TrimEnd(',');

        }
    }
}
