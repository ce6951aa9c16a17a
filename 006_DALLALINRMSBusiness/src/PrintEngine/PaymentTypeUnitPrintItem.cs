/*
 * Sets the PaymentTypeUnit print item to the payment record's PaymentTypeUnit.
 * PrePaymentTypeUnitPrintItem reads this same field under its own key.
 */
using DALLALIN.RMS.DTO.DataModel;


namespace DALLALIN.RMS.Business.PrintEngine
{
    public class PaymentTypeUnitPrintItem : BaseLoopPayTypePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "PaymentTypeUnit";
            }
        }
        public PaymentTypeUnitPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object paymentPatternPrt)
            : base(printFormatDetailInfo, paymentPatternPrt)
        {
            this.Value = PaymentPatternPrt.PaymentTypeUnit;
        }
    }
}
