/*
 * Declares the print item keyed DrpSettleAmount. The constructor passes the format detail to
 * BasePrintItem and sets no Value here.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpSettleAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpSettleAmount"; }
        }

        public DrpSettleAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
