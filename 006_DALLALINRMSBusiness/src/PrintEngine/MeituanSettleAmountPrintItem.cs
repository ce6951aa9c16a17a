/*
 * Declares the print field keyed "MeituanSettleAmount" on top of BasePrintItem; its constructor
 * only forwards the format detail and no Value is assigned here.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 美团外卖期望结算金额
    /// </summary>
    public class MeituanSettleAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "MeituanSettleAmount";
            }
        }

        public MeituanSettleAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }
    }
}
