/*
 * Print item whose Value, unless assigned, is read by reflection from the page data source's
 * AdjustAmount property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class AdjustAmountPrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "AdjustAmount"; }
        }

        public AdjustAmountPrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
