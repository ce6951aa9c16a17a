/*
 * Prints the card amount balance of a payment record, unless the record has no card face number.
 */
using DALLALIN.RMS.DTO.DataModel;


namespace DALLALIN.RMS.Business.PrintEngine
{
    public class PaymentTypeCardAmtBalancePrintItem : BaseLoopPayTypePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "PaymentTypeCardAmtBalance";
            }
        }
        public PaymentTypeCardAmtBalancePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object paymentPatternPrt)
            : base(printFormatDetailInfo, paymentPatternPrt)
        {
            this.Value = PaymentPatternPrt.PaymentTypeCardAmtBalance;


            // A null, empty or whitespace CardFaceNo replaces the balance that was just assigned
            // with the marker "$NotPrint$", so records without a card carry that marker instead.
            if (string.IsNullOrWhiteSpace(PaymentPatternPrt.CardFaceNo))
            {
                this.Value = "$NotPrint$";
            }
        }
    }
}
