/*
 * Loop print item for cash-pattern rows. It passes the row object to BaseLoopCashPatternPrintItem
 * and copies CurrentShiftPattern.SltPatternAmount into Value.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class SltPatternAmountPrintItem : BaseLoopCashPatternPrintItem
    {
        public override string ItemKey
        {
            get { return "SltPatternAmount"; }
        }
        
        
        public SltPatternAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo,object shiftPattern)
            : base(printFormatDetailInfo,shiftPattern)
        {
            this.Value = this.CurrentShiftPattern.SltPatternAmount;
        }
    }
}
