/*
 * Adds no fields; it carries only what BasePayParamVModel defines.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    public class CustomPayParamVModel : BasePayParamVModel
    {
    }
}
