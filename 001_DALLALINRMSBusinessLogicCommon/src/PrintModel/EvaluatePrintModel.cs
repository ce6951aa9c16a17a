/*
 * Evaluation ticket model whose data setup is only the base CopyBaseFields call.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel
{
    /// <summary>
    /// 评价单打印模型
    /// </summary>
    public class EvaluatePrintModel : BasePrintModel
    {
        public override void SetPrintModelData() => CopyBaseFields();
    }
}
