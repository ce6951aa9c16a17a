/*
 * Declares the print field keyed "TimeChargeDiscountServiceFee" on top of BasePrintItem; its
 * constructor only forwards the format detail and no Value is assigned in this class.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 服务费优惠金额
    /// </summary>
    public class TimeChargeDiscountServiceFeePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "TimeChargeDiscountServiceFee";
            }
        }

        public TimeChargeDiscountServiceFeePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }
    }
}
