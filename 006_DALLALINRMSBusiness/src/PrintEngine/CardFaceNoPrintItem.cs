/*
 * Fills the CardFaceNo print item with the card face number from the payment record that the
 * pay-type loop base class exposes as PaymentPatternPrt, with no check or formatting here.
 */
using DALLALIN.RMS.DTO.DataModel;


namespace DALLALIN.RMS.Business.PrintEngine
{
    public class CardFaceNoPrintItem : BaseLoopPayTypePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "CardFaceNo";
            }
        }
        public CardFaceNoPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object paymentPatternPrt)
            : base(printFormatDetailInfo, paymentPatternPrt)
        {
            this.Value = PaymentPatternPrt.CardFaceNo;
        }
    }
}
