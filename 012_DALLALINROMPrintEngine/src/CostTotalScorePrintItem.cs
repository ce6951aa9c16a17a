/*
 * Print item whose Value, unless assigned, is read by reflection from the page data source's
 * CostTotalScore property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class CostTotalScorePrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "CostTotalScore"; }
        }

        public CostTotalScorePrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
