/*
 * Supplies only the key "CustomerMsg"; its value is looked up under that name in the page's data
 * source.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 客人信息
    /// </summary>
    public class CustomerMsgPrintItem : BasePrintItem
    {
        public override string ItemKey => "CustomerMsg";

        public CustomerMsgPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
}
