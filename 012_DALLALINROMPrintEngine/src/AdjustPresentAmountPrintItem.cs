/*
 * Print item whose Value, unless assigned, is read by reflection from the page data source's
 * AdjustPresentAmount property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class AdjustPresentAmountPrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "AdjustPresentAmount"; }
        }

        public AdjustPresentAmountPrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
