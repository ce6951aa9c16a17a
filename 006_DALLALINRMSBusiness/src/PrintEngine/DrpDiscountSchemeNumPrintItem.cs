/*
 * Loop print item that prints one discount scheme's count per row. It hands the row object to
 * BaseLoopDrpDiscountSchemePrintItem and copies CurrentDiscountScheme.DrpDiscountSchemeNum into
 * Value.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpDiscountSchemeNumPrintItem : BaseLoopDrpDiscountSchemePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpDiscountSchemeNum"; }
        }

        public DrpDiscountSchemeNumPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object discountScheme)
            : base(printFormatDetailInfo, discountScheme)
        {
            this.Value = this.CurrentDiscountScheme.DrpDiscountSchemeNum;
        }
    }
}
