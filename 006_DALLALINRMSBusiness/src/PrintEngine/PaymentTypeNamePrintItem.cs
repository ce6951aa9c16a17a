/*
 * Sets the PaymentTypeName print item to the payment record's PaymentTypeName.
 * PrePaymentTypeNamePrintItem reads this same field under its own key.
 */
using DALLALIN.RMS.DTO.DataModel;


namespace DALLALIN.RMS.Business.PrintEngine
{
    public class PaymentTypeNamePrintItem : BaseLoopPayTypePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "PaymentTypeName";
            }
        }
        public PaymentTypeNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object paymentPatternPrt)
            : base(printFormatDetailInfo, paymentPatternPrt)
        {
            this.Value = PaymentPatternPrt.PaymentTypeName;
        }
    }
}
