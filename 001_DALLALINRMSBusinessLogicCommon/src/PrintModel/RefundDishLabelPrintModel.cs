/*
 * Print model for refund dish labels; its data-filling override sets nothing.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel;

/// <summary>
/// RefundDishLabel模板要打印那些数据
/// </summary>
public class RefundDishLabelPrintModel : BasePrintModel
{
    public override void SetPrintModelData()
    {
    }
}
