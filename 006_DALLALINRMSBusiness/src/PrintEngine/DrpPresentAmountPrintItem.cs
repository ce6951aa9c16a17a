/*
 * Declares the print item keyed DrpPresentAmount. Its constructor only forwards the format detail
 * to BasePrintItem and assigns no Value itself.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpPresentAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpPresentAmount"; }
        }

        public DrpPresentAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
