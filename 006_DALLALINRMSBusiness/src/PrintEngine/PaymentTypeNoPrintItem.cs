/*
 * Sets the PaymentTypeNo print item to the payment record's PaymentTypeNo.
 * PrePaymentTypeNoPrintItem reads this same field under its own key.
 */
using DALLALIN.RMS.DTO.DataModel;


namespace DALLALIN.RMS.Business.PrintEngine
{
    public class PaymentTypeNoPrintItem : BaseLoopPayTypePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "PaymentTypeNo";
            }
        }
        public PaymentTypeNoPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object paymentPatternPrt)
            : base(printFormatDetailInfo, paymentPatternPrt)
        {
            this.Value = PaymentPatternPrt.PaymentTypeNo;
        }
    }
}
