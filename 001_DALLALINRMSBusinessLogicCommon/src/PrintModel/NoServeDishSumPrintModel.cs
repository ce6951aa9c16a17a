/*
 * Fills the print model only by copying the base class fields, with no ticket-specific data.
 */
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel
{
    public class NoServeDishSumPrintModel : BasePrintModel
    {
        public override void SetPrintModelData() => CopyBaseFields();
    }
}
