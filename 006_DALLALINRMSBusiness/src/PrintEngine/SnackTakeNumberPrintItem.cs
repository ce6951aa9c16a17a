/*
 * Adds only the key "SnackTakeNumber", so Value comes from that dictionary entry or a same-named
 * data-source property.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 快餐取餐号
    /// </summary>
    public class SnackTakeNumberPrintItem : BasePrintItem
    {

        public override string ItemKey => "SnackTakeNumber";

        public SnackTakeNumberPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
}
