/*
 * Sets the PaymentTypeCardScore print item to the matching field of the payment record from
 * PaymentPatternPrt. Unlike the amount balance item, it has no card-number check.
 */
using DALLALIN.RMS.DTO.DataModel;


namespace DALLALIN.RMS.Business.PrintEngine
{
    public class PaymentTypeCardScorePrintItem : BaseLoopPayTypePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "PaymentTypeCardScore";
            }
        }
        public PaymentTypeCardScorePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object paymentPatternPrt)
            : base(printFormatDetailInfo, paymentPatternPrt)
        {
            this.Value = PaymentPatternPrt.PaymentTypeCardScore;
        }
    }
}
