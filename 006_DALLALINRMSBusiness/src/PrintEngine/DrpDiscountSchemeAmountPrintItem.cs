/*
 * Loop print item that prints one discount scheme's amount per row. It hands the row object to
 * BaseLoopDrpDiscountSchemePrintItem and copies CurrentDiscountScheme.DrpDiscountSchemeAmount into
 * Value.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpDiscountSchemeAmountPrintItem : BaseLoopDrpDiscountSchemePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpDiscountSchemeAmount"; }
        }
        
        
        public DrpDiscountSchemeAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object discountScheme)
            : base(printFormatDetailInfo,discountScheme)
        {
            this.Value = this.CurrentDiscountScheme.DrpDiscountSchemeAmount;
        }
    }
}
