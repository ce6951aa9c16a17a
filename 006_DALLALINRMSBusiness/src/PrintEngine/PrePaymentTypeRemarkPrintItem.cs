/*
 * Prints the payment record's PaymentTypeRemark under the PrePaymentTypeRemark key. The field is
 * the same one that PaymentTypeRemarkPrintItem reads, and only the key differs.
 */
using DALLALIN.RMS.DTO.DataModel;


namespace DALLALIN.RMS.Business.PrintEngine
{
    public class PrePaymentTypeRemarkPrintItem : BaseLoopPayTypePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "PrePaymentTypeRemark";
            }
        }
        public PrePaymentTypeRemarkPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object paymentPatternPrt)
            : base(printFormatDetailInfo, paymentPatternPrt)
        {
            this.Value = PaymentPatternPrt.PaymentTypeRemark;
        }
    }
}
