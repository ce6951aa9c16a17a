/*
 * History order report model whose data setup is only the base CopyBaseFields call.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel
{
    public class HistoryOrderReportPrintModel : BasePrintModel
    {
        public override void SetPrintModelData() => CopyBaseFields();
    }
}
