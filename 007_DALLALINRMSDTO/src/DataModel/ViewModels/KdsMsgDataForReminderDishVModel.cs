namespace DALLALIN.RMS.DTO.DataModel.ViewModels
{
    /// <summary>
    /// 催菜消息的数据
    /// </summary>
    public class KdsMsgDataForReminderDishVModel
    {
        /// <summary>
        /// 催菜类型
        /// </summary>
        public int reminderDishType { get; set; }

        /// <summary>
        /// 桌台名称
        /// </summary>
        public string tableName { get; set; }

        /// <summary>
        /// 菜名
        /// </summary>
        public string dishName { get; set; }

        /// <summary>
        /// 菜id
        /// </summary>
        public int dishId { get; set; }

        /// <summary>
        /// 订单菜id
        /// </summary>
        public long orderDishId { get; set; }
    }
}
