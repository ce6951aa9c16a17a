/*
 * Prints the payment record's PaymentTypeName under the PrePaymentTypeName key. The field is the
 * same one that PaymentTypeNamePrintItem reads, and only the key differs.
 */
using DALLALIN.RMS.DTO.DataModel;


namespace DALLALIN.RMS.Business.PrintEngine
{
    public class PrePaymentTypeNamePrintItem : BaseLoopPayTypePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "PrePaymentTypeName";
            }
        }
        public PrePaymentTypeNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object paymentPatternPrt)
            : base(printFormatDetailInfo, paymentPatternPrt)
        {
            this.Value = PaymentPatternPrt.PaymentTypeName;
        }
    }
}
