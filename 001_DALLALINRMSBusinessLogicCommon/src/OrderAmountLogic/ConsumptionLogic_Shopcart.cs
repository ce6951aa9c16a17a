/*
 * Filters order items to those flagged as in the shopping cart and returns them as a new list in
 * their original order, so changing the result does not change the list passed in.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{
    /// <summary>
    /// 讨论功能细分，在购物车阶段计算的逻辑
    /// </summary>
    public partial class ConsumptionLogic
    {
        /// <summary>
        /// 获取购物车中的菜品
        /// </summary>
        /// <param name="orderItems"></param>
        /// <param name="isAfterConsumption"></param>
        /// <returns></returns>
        public List<OrderItemData> GetGoodsesFromShopCart(List<OrderItemData> orderItems, bool isAfterConsumption)
        {
            return orderItems.Where(by => by.IsShopCart)
                .ToList();
        }
    }
}
