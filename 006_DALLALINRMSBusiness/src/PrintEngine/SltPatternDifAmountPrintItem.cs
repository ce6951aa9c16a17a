/*
 * Loop print item for cash-pattern rows. It passes the row object to BaseLoopCashPatternPrintItem
 * and copies the row's stored SltPatternDifAmount into Value without recomputing it.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class SltPatternDifAmountPrintItem : BaseLoopCashPatternPrintItem
    {
        public override string ItemKey
        {
            get { return "SltPatternDifAmount"; }
        }
        
        
        public SltPatternDifAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo,object shiftPattern)
            : base(printFormatDetailInfo,shiftPattern)
        {
            this.Value = this.CurrentShiftPattern.SltPatternDifAmount;
        }
    }
}
