/*
 * Declares the print item keyed DrpRoomEatCount. The constructor passes the format detail to
 * BasePrintItem and sets no Value here.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpRoomEatCountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpRoomEatCount"; }
        }

        public DrpRoomEatCountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
