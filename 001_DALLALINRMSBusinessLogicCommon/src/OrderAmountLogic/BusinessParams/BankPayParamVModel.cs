/*
 * Bank payment parameters that add nothing to the operator, authorizer, amount and flag fields of
 * their base.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    public class BankPayParamVModel : BasePayParamVModel
    {
    }
}
