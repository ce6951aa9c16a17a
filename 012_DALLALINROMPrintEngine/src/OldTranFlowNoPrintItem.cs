/*
 * Print item whose Value, unless assigned, is read by reflection from the page data source's
 * OldTranFlowNo property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class OldTranFlowNoPrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "OldTranFlowNo"; }
        }

        public OldTranFlowNoPrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
