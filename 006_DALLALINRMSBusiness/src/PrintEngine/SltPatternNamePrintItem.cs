/*
 * Loop print item for cash-pattern rows. It passes the row object to BaseLoopCashPatternPrintItem
 * and copies CurrentShiftPattern.SltPatternName into Value.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class SltPatternNamePrintItem : BaseLoopCashPatternPrintItem
    {
        public override string ItemKey
        {
            get { return "SltPatternName"; }
        }
        
        
        public SltPatternNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo,object shiftPattern)
            : base(printFormatDetailInfo,shiftPattern)
        {
            this.Value = this.CurrentShiftPattern.SltPatternName;
        }
    }
}
