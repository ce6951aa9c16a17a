/*
 * Declares the print item keyed DrpRoomEatAmount. Its constructor only forwards the format detail
 * to BasePrintItem and assigns no Value itself.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpRoomEatAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpRoomEatAmount"; }
        }

        public DrpRoomEatAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
