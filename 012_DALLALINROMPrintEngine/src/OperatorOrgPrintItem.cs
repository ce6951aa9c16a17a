/*
 * Print item whose Value, unless assigned, is read by reflection from the page data source's
 * OperatorOrg property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class OperatorOrgPrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "OperatorOrg"; }
        }

        public OperatorOrgPrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
