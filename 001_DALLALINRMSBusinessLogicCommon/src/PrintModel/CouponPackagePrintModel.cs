
/*
 * Declares a print model whose SetPrintModelData override does nothing.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel
{
    public class CouponPackagePrintModel : BasePrintModel
    {
        public override void SetPrintModelData()
        {
        }
    }
}
