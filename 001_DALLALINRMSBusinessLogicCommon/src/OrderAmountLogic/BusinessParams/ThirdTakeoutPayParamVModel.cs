/*
 * Adds no fields beyond BasePayParamVModel, for third-party takeout payments.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    public class ThirdTakeoutPayParamVModel : BasePayParamVModel
    {
    }
}
