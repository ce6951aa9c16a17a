/*
 * Derives a consumption's return status from its order items and provides small predicates that
 * test orders and promos against instance state: the loaded Orders, selectedOrderId,
 * GroupOrderedIds and ConsumptionPromos. IsGoupBuyingPromo reads the promo list that
 * SetConsumptionPromos stores.
 */
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{

    /// <summary>
    /// 结账逻辑
    /// </summary>
    public partial class ConsumptionLogic
    {
        public static void GetReturnStatus(ConsumptionData newConsumption, List<OrderItemData> newOrderItems)
        {
            // This default stands when no item has IsReturn == 1.
            newConsumption.ReturnStatus = (int)ReturnStatus.未退菜;

            if (newOrderItems.Count(x => x.IsReturn == 1) > 0)
            {
                // All() is true on an empty set, so if every item is returned and
                // TotalActualAmount is 0, the status becomes 全部退完.
                if (newOrderItems.Where(x => x.IsReturn != 1).All(x => x.ItemNum <= 0)
                    && newConsumption.TotalActualAmount == 0)
                {
                    newConsumption.ReturnStatus = (int)ReturnStatus.全部退完;
                }
                else if (newOrderItems.Where(x => x.IsReturn != 1).Any(x => x.ItemNum > 0))
                {
                    // Set when a non-returned item still has ItemNum > 0. If none does but
                    // TotalActualAmount is nonzero, the status stays 未退菜.
                    newConsumption.ReturnStatus = (int)ReturnStatus.部分退菜;
                }
            }
        }

        public void SetConsumptionPromos(List<ConsumptionPromoData> consumptionPromos)
        {
            ConsumptionPromos = consumptionPromos;
        }

        private bool IsOrderId(long id)
        {
            return Orders.Any(a => a.Order.Id == id);
        }

        private bool IsSelectedOrder(OrderModel a)
        {
            return a.Order.Id == selectedOrderId;
        }

        private bool IsGroupedOrder(OrderModel a)
        {
            return GroupOrderedIds.Contains(a.Order.Id);
        }


        /// <summary>
        /// 团购活动
        /// </summary>
        /// <returns></returns>
        private bool IsGoupBuyingPromo(PromoBaseVModel p)
        {
            // A promo activity counts only if this consumption recorded it and it has no equities
            // card (EquitiesCardId 0).
            return p.PType == OrderPromoType.PromoActivity && ConsumptionPromos.Exists(o => o.ActivityId == p.Id) &&
                   p.EquitiesCardId == 0;
        }


        /// <summary>
        /// ConsumptionPromo换马甲
        /// </summary>
        /// <returns></returns>
        private PromoBaseVModel ConvertToPromoVM(ConsumptionPromoData data)
        {
            return CastToPromoVM(data);
        }
    }
}
