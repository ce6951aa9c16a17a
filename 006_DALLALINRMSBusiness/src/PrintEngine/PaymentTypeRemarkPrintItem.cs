/*
 * Sets the PaymentTypeRemark print item to the payment record's PaymentTypeRemark.
 * PrePaymentTypeRemarkPrintItem prints this same field under its own key.
 */
using DALLALIN.RMS.DTO.DataModel;


namespace DALLALIN.RMS.Business.PrintEngine
{
    public class PaymentTypeRemarkPrintItem : BaseLoopPayTypePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "PaymentTypeRemark";
            }
        }
        public PaymentTypeRemarkPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object paymentPatternPrt)
            : base(printFormatDetailInfo, paymentPatternPrt)
        {
            this.Value = PaymentPatternPrt.PaymentTypeRemark;
        }
    }
}
