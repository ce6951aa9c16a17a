/*
 * This print item carries just the key "RepaymentStatus" and takes its value from the base
 * data-source lookup.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 挂账还款状态
    /// </summary>
    public class RepaymentStatusPrintItem : BasePrintItem
    {
        public override string ItemKey => "RepaymentStatus";

        public RepaymentStatusPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
}
