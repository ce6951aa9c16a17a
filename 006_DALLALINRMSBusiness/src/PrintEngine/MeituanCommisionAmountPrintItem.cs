/*
 * Declares the print field keyed "MeituanCommisionAmount" on top of BasePrintItem; its constructor
 * only forwards the format detail and no Value is assigned in this class.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 美团外卖平台佣金
    /// </summary>
    public class MeituanCommisionAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "MeituanCommisionAmount";
            }
        }

        public MeituanCommisionAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }
    }
}
