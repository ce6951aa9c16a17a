/*
 * Sets the PaymentTypeCreditMan print item to the field of the same name on the payment record
 * that the pay-type loop base exposes as PaymentPatternPrt.
 */
using DALLALIN.RMS.DTO.DataModel;


namespace DALLALIN.RMS.Business.PrintEngine
{
    public class PaymentTypeCreditManPrintItem : BaseLoopPayTypePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "PaymentTypeCreditMan";
            }
        }
        public PaymentTypeCreditManPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object paymentPatternPrt)
            : base(printFormatDetailInfo, paymentPatternPrt)
        {
            this.Value = PaymentPatternPrt.PaymentTypeCreditMan;
        }
    }
}
