/*
 * Sets the SaleIncomeAmount print item to the SaleIncomeAmount of the payment record from
 * PaymentPatternPrt. It reuses the pay-type loop base class, not the ticket one.
 */
using DALLALIN.RMS.DTO.DataModel;


namespace DALLALIN.RMS.Business.PrintEngine
{
    public class SaleIncomeAmountPrintItem : BaseLoopPayTypePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "SaleIncomeAmount";
            }
        }
        public SaleIncomeAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object paymentPatternPrt)
            : base(printFormatDetailInfo, paymentPatternPrt)
        {
            this.Value = PaymentPatternPrt.SaleIncomeAmount;
        }
    }
}
