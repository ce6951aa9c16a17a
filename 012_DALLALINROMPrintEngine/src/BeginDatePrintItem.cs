/*
 * Print item whose Value, unless assigned, is read by reflection from the page data source's
 * BeginDate property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class BeginDatePrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "BeginDate"; }
        }

        public BeginDatePrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
