/*
 * Electronic invoice model whose data setup is only the base CopyBaseFields call.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel
{
    /// <summary>
    /// 电子发票打印模型
    /// </summary>
    public class E_InvoicePrintModel : BasePrintModel
    {
        public override void SetPrintModelData() => CopyBaseFields();
    }
}
