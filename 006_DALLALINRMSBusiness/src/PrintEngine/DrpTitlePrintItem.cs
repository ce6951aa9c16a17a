/*
 * Declares the print item keyed DrpTitle. The constructor passes the format detail to
 * BasePrintItem and sets no Value here.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpTitlePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpTitle"; }
        }

        public DrpTitlePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
