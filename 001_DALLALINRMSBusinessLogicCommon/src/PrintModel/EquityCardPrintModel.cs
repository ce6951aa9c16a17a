/*
 * Equity card model whose data setup is only the base CopyBaseFields call.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel
{
    /// <summary>
    /// 权益卡打印模型
    /// </summary>
    public class EquityCardPrintModel : BasePrintModel
    {
        public override void SetPrintModelData() => CopyBaseFields();
    }
}
