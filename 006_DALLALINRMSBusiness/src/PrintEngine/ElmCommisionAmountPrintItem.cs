/*
 * Declares the print field keyed "ElmCommisionAmount" on top of BasePrintItem; its constructor
 * only forwards the format detail and no Value is assigned here.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 饿了么外卖平台佣金
    /// </summary>
    public class ElmCommisionAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "ElmCommisionAmount";
            }
        }

        public ElmCommisionAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }
    }
}
