/*
 * Prints the payment record's PaymentTypeUnit under the PrePaymentTypeUnit key. The field is the
 * same one that PaymentTypeUnitPrintItem reads, and only the key differs.
 */
using DALLALIN.RMS.DTO.DataModel;


namespace DALLALIN.RMS.Business.PrintEngine
{
    public class PrePaymentTypeUnitPrintItem : BaseLoopPayTypePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "PrePaymentTypeUnit";
            }
        }
        public PrePaymentTypeUnitPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object paymentPatternPrt)
            : base(printFormatDetailInfo, paymentPatternPrt)
        {
            this.Value = PaymentPatternPrt.PaymentTypeUnit;
        }
    }
}
