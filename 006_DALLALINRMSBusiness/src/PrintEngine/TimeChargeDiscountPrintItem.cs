/*
 * Declares the print field keyed "TimeChargeDiscount" on top of BasePrintItem; its constructor
 * only forwards the format detail and no Value is assigned here.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 计时优惠
    /// </summary>
    public class TimeChargeDiscountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "TimeChargeDiscount";
            }
        }

        public TimeChargeDiscountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }
    }
}
