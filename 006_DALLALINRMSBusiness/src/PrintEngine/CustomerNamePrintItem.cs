/*
 * Adds only the key "CustomerName", so Value comes from that dictionary entry or a same-named
 * data-source property.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 客人名称
    /// </summary>
    public class CustomerNamePrintItem : BasePrintItem
    {

        public override string ItemKey => "CustomerName";

        public CustomerNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
}
