/*
 * Print item whose Value, unless assigned, is read by reflection from the page data source's
 * CardStateAdjustReason property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class CardStateAdjustReasonPrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "CardStateAdjustReason"; }
        }

        public CardStateAdjustReasonPrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
