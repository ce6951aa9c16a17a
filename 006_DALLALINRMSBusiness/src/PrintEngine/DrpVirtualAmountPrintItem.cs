/*
 * Declares the print item keyed DrpVirtualAmount. Its constructor only forwards the format detail
 * to BasePrintItem and assigns no Value itself.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpVirtualAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpVirtualAmount"; }
        }

        public DrpVirtualAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
