/*
 * Declares the print field keyed "TimeChargeTotalAmount" on top of BasePrintItem; its constructor
 * only forwards the format detail and no Value is assigned here.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 计时总金额
    /// </summary>
    public class TimeChargeTotalAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "TimeChargeTotalAmount";
            }
        }

        public TimeChargeTotalAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }
    }
}
