/*
 * Sets the PaymentTypeCreditCustomer print item to the field of the same name on the payment
 * record that the pay-type loop base exposes as PaymentPatternPrt, unchanged.
 */
using DALLALIN.RMS.DTO.DataModel;


namespace DALLALIN.RMS.Business.PrintEngine
{
    public class PaymentTypeCreditCustomerPrintItem : BaseLoopPayTypePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "PaymentTypeCreditCustomer";
            }
        }
        public PaymentTypeCreditCustomerPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object paymentPatternPrt)
            : base(printFormatDetailInfo, paymentPatternPrt)
        {
            this.Value = PaymentPatternPrt.PaymentTypeCreditCustomer;
        }
    }
}
