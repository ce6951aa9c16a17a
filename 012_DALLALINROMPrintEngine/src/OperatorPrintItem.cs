/*
 * Print item whose Value, unless assigned, is read by reflection from the data source's Operator
 * property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class OperatorPrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "Operator"; }
        }

        public OperatorPrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
