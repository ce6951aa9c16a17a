/*
 * Declares the print field keyed "WxWMDeliveryFee" on top of BasePrintItem; its constructor only
 * forwards the format detail and no Value is assigned here.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 微信外卖配送费
    /// </summary>
    public class WxWMDeliveryFeePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "WxWMDeliveryFee";
            }
        }

        public WxWMDeliveryFeePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }
    }
}
