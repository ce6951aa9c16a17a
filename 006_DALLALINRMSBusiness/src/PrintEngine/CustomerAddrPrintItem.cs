/*
 * Adds only the key "CustomerAddr", so Value comes from that dictionary entry or a same-named
 * data-source property.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 客人地址
    /// </summary>
    public class CustomerAddrPrintItem : BasePrintItem
    {

        public override string ItemKey => "CustomerAddr";

        public CustomerAddrPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
}
