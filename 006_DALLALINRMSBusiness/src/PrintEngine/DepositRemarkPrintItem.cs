/*
 * Declares the print field keyed "DepositRemark" on top of BasePrintItem; the constructor only
 * forwards the format detail and this class assigns no Value itself.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 订金备注
    /// </summary>
    public class DepositRemarkPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "DepositRemark";
            }
        }

        public DepositRemarkPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
