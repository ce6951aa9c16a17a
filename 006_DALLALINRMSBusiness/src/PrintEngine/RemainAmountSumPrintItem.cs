/*
 * Declares the print field keyed "RemainAmountSum" on top of BasePrintItem; its constructor only
 * forwards the format detail and no Value is assigned here.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 剩余总金额
    /// </summary>
    public class RemainAmountSumPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "RemainAmountSum";
            }
        }

        public RemainAmountSumPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }
    }
}
