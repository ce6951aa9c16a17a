/*
 * Loop print item that prints one discount scheme's name per row. It hands the row object to
 * BaseLoopDrpDiscountSchemePrintItem and copies CurrentDiscountScheme.DrpDiscountSchemeName into
 * Value.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpDiscountSchemeNamePrintItem : BaseLoopDrpDiscountSchemePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpDiscountSchemeName"; }
        }
        
        
        public DrpDiscountSchemeNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object discountScheme)
            : base(printFormatDetailInfo, discountScheme)
        {
            this.Value = this.CurrentDiscountScheme.DrpDiscountSchemeName;
        }
    }
}
