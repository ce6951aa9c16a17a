/*
 * Print item whose Value, unless assigned, is read by reflection from the page data source's
 * OperatorPersonName property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class OperatorPersonNamePrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "OperatorPersonName"; }
        }

        public OperatorPersonNamePrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
