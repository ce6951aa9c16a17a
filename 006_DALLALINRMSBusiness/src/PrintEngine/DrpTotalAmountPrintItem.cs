/*
 * Declares the print item keyed DrpTotalAmount. The constructor passes the format detail to
 * BasePrintItem and sets no Value here.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpTotalAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpTotalAmount"; }
        }

        public DrpTotalAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
