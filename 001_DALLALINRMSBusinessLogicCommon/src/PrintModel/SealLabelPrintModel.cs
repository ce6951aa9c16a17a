/*
 * A seal-label ticket model whose SetPrintModelData fills in no data.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel
{
    /// <summary>
    /// 封签
    /// </summary>
    public class SealLabelPrintModel : BasePrintModel
    {
        public override void SetPrintModelData()
        {

        }
    }
}
