using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataModel.ViewModels
{
    /// <summary>
    /// The summary says names are separated by semicolons, but this is a list, so each name is a
    /// separate element.
    /// </summary>
    public class KdsMsgDataForTakeupDishVModel
    {
        /// <summary>
        /// 桌台名称
        /// </summary>
        public string tableName { get; set; }

        /// <summary>
        /// 占用类型，1表示中间打印机点击了接菜，2表示有打印机进行了接菜
        /// </summary>
        public int takeUpType { get; set; }

        /// <summary>
        /// 菜式Ids
        /// </summary>
        public List<int> dishTypeIds { get; set; }

        /// <summary>
        /// 菜式名称，多个名字之间使用英文分号隔开
        /// </summary>
        public List<string> dishTypeNames { get; set; }

        /// <summary>
        /// 菜品id
        /// </summary>
        public int dishId { get; set; }

        /// <summary>
        ///菜品名字
        /// </summary>
        public string dishName { get; set; }

        /// <summary>
        /// 订单菜品id
        /// </summary>
        public long orderDishId { get; set; }

    }
}
