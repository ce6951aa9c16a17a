/*
 * Adds only the key "Telephone", so Value comes from that dictionary entry or a same-named
 * data-source property.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 门店电话
    /// </summary>
    public class TelephonePrintItem : BasePrintItem
    {
        public override string ItemKey => "Telephone";

        public TelephonePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
}
