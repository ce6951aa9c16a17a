/*
 * Supplies only the key "DiscountSchemeName"; its value is looked up under that name in the page's
 * data source.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 方案名称
    /// </summary>
    public class DiscountSchemeNamePrintItem : BasePrintItem
    {
        public override string ItemKey => "DiscountSchemeName";

        public DiscountSchemeNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
}
