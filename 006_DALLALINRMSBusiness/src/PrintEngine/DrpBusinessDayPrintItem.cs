/*
 * Declares the print item keyed DrpBusinessDay. The constructor passes the format detail to
 * BasePrintItem and sets no Value here.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpBusinessDayPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpBusinessDay"; }
        }

        public DrpBusinessDayPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
