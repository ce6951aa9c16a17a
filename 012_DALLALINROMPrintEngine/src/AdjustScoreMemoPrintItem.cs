/*
 * Print item whose Value, unless assigned, is read by reflection from the page data source's
 * AdjustScoreMemo property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class AdjustScoreMemoPrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "AdjustScoreMemo"; }
        }

        public AdjustScoreMemoPrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
