/*
 * A ticket model with no fields, whose SetPrintModelData does nothing.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel
{
    public class ScanPayPrintModel : BasePrintModel
    {
        public override void SetPrintModelData()
        {
        }
    }
}
