/*
 * Declares the print field keyed "WxWMAmount" on top of BasePrintItem; the constructor only
 * forwards the format detail, and this class sets no Value.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 微信外卖总金额（含配送费）
    /// </summary>
    public class WxWMAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "WxWMAmount";
            }
        }

        public WxWMAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }
    }
}
