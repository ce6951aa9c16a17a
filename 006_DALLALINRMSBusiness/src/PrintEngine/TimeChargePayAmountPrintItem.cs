/*
 * Declares the print field keyed "TimeChargePayAmount" on top of BasePrintItem; its constructor
 * only forwards the format detail and no Value is assigned here.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 计时消费金额
    /// </summary>
    public class TimeChargePayAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "TimeChargePayAmount";
            }
        }

        public TimeChargePayAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }
    }
}
