/*
 * Print item whose Value, unless assigned, is read by reflection from the page data source's
 * DiscountAmount property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class DiscountAmountPrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "DiscountAmount"; }
        }

        public DiscountAmountPrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
