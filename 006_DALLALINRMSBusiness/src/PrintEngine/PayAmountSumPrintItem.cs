/*
 * Declares the print field keyed "PayAmountSum" on top of BasePrintItem; the constructor only
 * forwards the format detail, and this class sets no Value.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 付款总金额
    /// </summary>
    public class PayAmountSumPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "PayAmountSum";
            }
        }

        public PayAmountSumPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }
    }
}
