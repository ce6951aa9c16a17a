using System;
using System.Collections.Generic;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// dish_sale_out表的实体类：菜品沽清（限量）记录
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "dish_sale_out")]
    public class DishSaleOutInfo : Model
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "dish_sale_out";

        /// <summary>
        /// 沽清记录ID
        /// </summary>
        [TableMapping(FieldName = "dish_sale_out_id", PrimaryKey = true)]
        public long DishSaleOutId { get; set; }

        /// <summary>
        /// 菜品ID
        /// </summary>
        [TableMapping(FieldName = "dish_id")]
        public int DishId { get; set; }

        /// <summary>
        /// 单位ID
        /// </summary>
        [TableMapping(FieldName = "unit_id")]
        public int UnitId { get; set; }

        /// <summary>
        /// 沽清类型
        /// </summary>
        [TableMapping(FieldName = "sale_out_type")]
        public int SaleOutType { get; set; }

        /// <summary>
        /// 是否称重菜 1是 0否
        /// </summary>
        [TableMapping(FieldName = "is_weight")]
        public int IsWeight { get; set; }

        /// <summary>
        /// 是否按规格沽清 1是 0否
        /// </summary>
        [TableMapping(FieldName = "is_portions")]
        public int IsPortions { get; set; }

        /// <summary>
        /// 规格沽清方式
        /// </summary>
        [TableMapping(FieldName = "portions_mode")]
        public int PortionsMode { get; set; }

        /// <summary>
        /// 剩余数量
        /// </summary>
        [TableMapping(FieldName = "num")]
        public decimal Num { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// 同步状态
        /// </summary>
        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }

        /// <summary>
        /// 状态 1有效
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
    }
}
