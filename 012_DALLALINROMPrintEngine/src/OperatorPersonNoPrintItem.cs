/*
 * Print item whose Value, unless assigned, is read by reflection from the page data source's
 * OperatorPersonNo property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class OperatorPersonNoPrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "OperatorPersonNo"; }
        }

        public OperatorPersonNoPrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
