/*
 * Fills the DishReturnReson field for one order-dish row of a loop by looking up the reason
 * recorded when the dish was returned.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using System;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DishReturnResonPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishReturnReson"; }
        }
        
        
        public DishReturnResonPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo,object orderDish)
            : base(printFormatDetailInfo,orderDish)
        {
            // Dishes that were not returned print an empty string, and no lookups are made.
            if (!this.CurrentOrderDish.IsReturn)
            {
                this.Value = String.Empty;
                return;
            }
            // The reason id stays 0 when no authorizer record exists for the return, which the
            // check below turns into an empty value.
            Int32 reasonId = 0;
            OrderDishOperationAuthorizerInfo authorInfo = OrderBiz.Instance.FindOperationAuthorizersByOrderDishId(this.CurrentOrderDish.OrderDishId, OperationAuthoredType.Return);
            if (authorInfo != null)
            {
                reasonId = authorInfo.OperationReasonId;
            }
            // Zero or negative ids skip the reason lookup. A missing reason record also prints
            // empty rather than failing.
            if (reasonId <= 0)
            {
                Value = String.Empty;
                return;
            }
            ReasonInfo reason = ReasonBiz.Instance.GetReasonById(reasonId);
            Value = reason == null ? String.Empty : reason.Reason;
        }
    }
}
