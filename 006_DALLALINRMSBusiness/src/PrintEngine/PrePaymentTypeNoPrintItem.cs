/*
 * Prints the payment record's PaymentTypeNo under the PrePaymentTypeNo key. The field is the same
 * one that PaymentTypeNoPrintItem reads, and only the key differs.
 */
using DALLALIN.RMS.DTO.DataModel;


namespace DALLALIN.RMS.Business.PrintEngine
{
    public class PrePaymentTypeNoPrintItem : BaseLoopPayTypePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "PrePaymentTypeNo";
            }
        }
        public PrePaymentTypeNoPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object paymentPatternPrt)
            : base(printFormatDetailInfo, paymentPatternPrt)
        {
            this.Value = PaymentPatternPrt.PaymentTypeNo;
        }
    }
}
