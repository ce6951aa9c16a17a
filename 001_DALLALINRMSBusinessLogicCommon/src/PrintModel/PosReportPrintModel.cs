/*
 * Populates its print data solely by copying the base class fields.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel
{
    public class PosReportPrintModel : BasePrintModel
    {
        public override void SetPrintModelData() => CopyBaseFields();
    }
}
