/*
 * Print item whose Value, unless assigned, is read by reflection from the page data source's
 * OpenAmount property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class OpenAmountPrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "OpenAmount"; }
        }

        public OpenAmountPrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
