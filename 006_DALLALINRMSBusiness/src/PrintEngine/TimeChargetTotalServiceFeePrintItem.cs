/*
 * Declares the print field keyed "TimeChargetTotalServiceFee" on top of BasePrintItem; its
 * constructor only forwards the format detail and no Value is assigned in this class.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 服务费总金额
    /// </summary>
    public class TimeChargetTotalServiceFeePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "TimeChargetTotalServiceFee";
            }
        }

        public TimeChargetTotalServiceFeePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }
    }
}
