/*
 * Declares the print item keyed DrpCurrentTime. The constructor passes the format detail to
 * BasePrintItem and sets no Value here.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpCurrentTimePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpCurrentTime"; }
        }

        public DrpCurrentTimePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
