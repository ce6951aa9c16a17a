/*
 * Print item whose Value, unless assigned, is read by reflection from the page data source's
 * AdjustPrincipalAmount property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class AdjustPrincipalAmountPrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "AdjustPrincipalAmount"; }
        }

        public AdjustPrincipalAmountPrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
