/*
 * Print item whose Value, unless assigned, is read by reflection from the page data source's
 * BalanceAdjustReason property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class BalanceAdjustReasonPrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "BalanceAdjustReason"; }
        }

        public BalanceAdjustReasonPrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
