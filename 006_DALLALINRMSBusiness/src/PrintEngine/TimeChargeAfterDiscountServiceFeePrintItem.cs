/*
 * Declares the print field keyed "TimeChargeAfterDiscountServiceFee" on top of BasePrintItem; its
 * constructor only forwards the format detail, and no Value is assigned anywhere in this class.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 服务费优惠后金额
    /// </summary>
    public class TimeChargeAfterDiscountServiceFeePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "TimeChargeAfterDiscountServiceFee";
            }
        }

        public TimeChargeAfterDiscountServiceFeePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }
    }
}
