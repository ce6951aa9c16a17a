/*
 * Adds nothing to BasePayParamVModel; it is a distinct type for take-number payments.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    public class TakeNumberParamVModel : BasePayParamVModel
    {
    }
}
