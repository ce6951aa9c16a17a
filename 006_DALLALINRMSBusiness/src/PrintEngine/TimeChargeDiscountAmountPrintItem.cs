/*
 * Declares the print field keyed "TimeChargeDiscountAmount" on top of BasePrintItem; its
 * constructor only forwards the format detail and no Value is assigned in this class.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 计时优惠金额
    /// </summary>
    public class TimeChargeDiscountAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "TimeChargeDiscountAmount";
            }
        }

        public TimeChargeDiscountAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }
    }
}
