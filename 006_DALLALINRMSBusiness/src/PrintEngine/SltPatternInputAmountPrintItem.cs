/*
 * Loop print item for cash-pattern rows. It passes the row object to BaseLoopCashPatternPrintItem
 * and copies CurrentShiftPattern.SltPatternInputAmount into Value for each row.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class SltPatternInputAmountPrintItem : BaseLoopCashPatternPrintItem
    {
        public override string ItemKey
        {
            get { return "SltPatternInputAmount"; }
        }
        
        
        public SltPatternInputAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo,object shiftPattern)
            : base(printFormatDetailInfo,shiftPattern)
        {
            this.Value = this.CurrentShiftPattern.SltPatternInputAmount;
        }
    }
}
