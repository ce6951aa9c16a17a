/*
 * Declares the print field keyed "ElmTotalActivityAmount" on top of BasePrintItem; its constructor
 * only forwards the format detail and no Value is assigned in this class.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 饿了么外卖总平台活动金额
    /// </summary>
    public class ElmTotalActivityAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "ElmTotalActivityAmount";
            }
        }

        public ElmTotalActivityAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }
    }
}
