/*
 * Declares the print field keyed "TelWMCouponAmt" on top of BasePrintItem; its constructor only
 * forwards the format detail and no Value is assigned here.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 电话外卖优惠金额
    /// </summary>
    public class TelWMCouponAmtPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "TelWMCouponAmt";
            }
        }

        public TelWMCouponAmtPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }
    }
}
