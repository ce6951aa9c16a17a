using System;
using System.Collections.Generic;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// print_dish_count_temporary表的实体类：称重菜按商品累计的打印序号
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "print_dish_count_temporary")]
    public class PrintDishCountTemporaryInfo : Model
    {
        /// <summary>
        /// 主键
        /// </summary>
        [TableMapping(FieldName = "temporary_id", PrimaryKey = true)]
        public int TemporaryId { get; set; }

        /// <summary>
        /// 菜品ID
        /// </summary>
        [TableMapping(FieldName = "dish_id")]
        public int DishId { get; set; }

        /// <summary>
        /// 菜品名称
        /// </summary>
        [TableMapping(FieldName = "dish_name")]
        public string DishName { get; set; }

        /// <summary>
        /// 已打印份数
        /// </summary>
        [TableMapping(FieldName = "count")]
        public int Count { get; set; }
    }
}
