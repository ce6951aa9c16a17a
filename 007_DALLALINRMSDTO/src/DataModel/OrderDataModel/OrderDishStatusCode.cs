namespace DALLALIN.RMS.DTO.DataModel.OrderDataModel
{
    /// <summary>
    /// 消费菜品记录状态（order_dish.status_code）
    /// </summary>
    public enum OrderDishStatusCode
    {
        /// <summary>
        /// 已下单：有效的点菜记录，查询中按 status_code=1 取用
        /// </summary>
        已下单 = 1
    }
}
