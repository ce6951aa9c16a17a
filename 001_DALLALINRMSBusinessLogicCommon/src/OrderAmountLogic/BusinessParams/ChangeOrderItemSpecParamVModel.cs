/*
 * Carries the target spec id, spec name and sale price for an order item.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    public class ChangeOrderItemSpecParamVModel
    {
        public long SpecId { get; set; }

        public string SpecName { get; set; }

        public decimal SalePrice { get; set; }
    }
}
