/*
 * Declares the print item keyed DrpSmallAmount. The constructor passes the format detail to
 * BasePrintItem and sets no Value here.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpSmallAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpSmallAmount"; }
        }

        public DrpSmallAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
