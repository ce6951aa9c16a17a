namespace DALLALIN.RMS.DTO.DataModel.ViewModels
{
    /// <summary>
    /// Partial switch message. changeNum may be less than dishNum when only part of the dish moves.
    /// </summary>
    public class KdsMsgDataForSwitchDishTableVModel
    {
        /// <summary>
        /// 原桌台名称
        /// </summary>
        public string fromTableName { get; set; }

        /// <summary>
        /// 原订单Id
        /// </summary>
        public long fromOrderId { get; set; }

        /// <summary>
        /// 菜品名称
        /// </summary>
        public string dishName { get; set; }

        /// <summary>
        /// 转台数量
        /// </summary>
        public decimal changeNum { get; set; }

        /// <summary>
        /// 菜品总数量
        /// </summary>
        public decimal dishNum { get; set; }

        /// <summary>
        /// 菜品订单Id
        /// </summary>
        public long orderDishId { get; set; }

    }
}
