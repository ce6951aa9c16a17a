/*
 * Adds only the key "BookOrderNo", so Value comes from that dictionary entry or a same-named
 * data-source property.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 预约单编号
    /// </summary>
    public class BookOrderNoPrintItem : BasePrintItem
    {
        public override string ItemKey => "BookOrderNo";

        public BookOrderNoPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
}
