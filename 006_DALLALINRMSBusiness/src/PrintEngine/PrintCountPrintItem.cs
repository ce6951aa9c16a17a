/*
 * Adds only the key "PrintCount", so Value comes from that dictionary entry or a same-named
 * data-source property.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 打印次数
    /// </summary>
    public class PrintCountPrintItem : BasePrintItem
    {

        public override string ItemKey => "PrintCount";

        public PrintCountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
}
