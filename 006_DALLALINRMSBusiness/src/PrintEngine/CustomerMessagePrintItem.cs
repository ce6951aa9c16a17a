/*
 * This print item carries just the key "CustomerMessage" and takes its value from the base
 * data-source lookup.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 顾客留言
    /// </summary>
    public class CustomerMessagePrintItem : BasePrintItem
    {
        public override string ItemKey => "CustomerMessage";

        public CustomerMessagePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
}
