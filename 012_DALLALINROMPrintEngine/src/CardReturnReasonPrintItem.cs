/*
 * Print item whose Value, unless assigned, is read by reflection from the page data source's
 * CardReturnReason property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class CardReturnReasonPrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "CardReturnReason"; }
        }

        public CardReturnReasonPrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
