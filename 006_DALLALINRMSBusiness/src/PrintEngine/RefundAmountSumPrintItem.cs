/*
 * Declares the print field keyed "RefundAmountSum" on top of BasePrintItem; its constructor only
 * forwards the format detail and no Value is assigned here.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 退款总金额
    /// </summary>
    public class RefundAmountSumPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "RefundAmountSum";
            }
        }

        public RefundAmountSumPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }
    }
}
