/*
 * Print model whose SetPrintModelData override is empty, so it fills no values.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel
{
    public class StoringWineLabelPrintModel : BasePrintModel
    {
        public override void SetPrintModelData()
        {
        }
    }
}
