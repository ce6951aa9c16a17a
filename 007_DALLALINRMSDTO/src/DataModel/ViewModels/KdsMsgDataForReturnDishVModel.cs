using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataModel.ViewModels
{
    /// <summary>
    /// 退菜消息数据
    /// </summary>
    /// <remarks>
    /// 功能说明：ReturnDishSingle退菜(单种菜退菜时) \ReturnDishAll退全部菜品(全部菜品退完) \ReturnDish退菜
    /// 使用方法：退菜消息数据
    /// </remarks>
    public class KdsMsgDataForReturnDishVModel
    {
        /// <summary>
        /// 退菜类型
        /// </summary>
        public int returnType { get; set; }

        /// <summary>
        /// 桌台名称
        /// </summary>
        public string tableName { get; set; }

        /// <summary>
        /// 已报送KDS的菜品ids
        /// </summary>
        public List<long> orderDishIds { get; set; }
    }
}
