using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 菜品规格估清管理
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "dish_sale_out_portions")]
    public class DishSaleOutPortionsInfo : Model
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "dish_sale_out_portions";

        /// <summary>
        /// 菜品规格估清ID
        /// </summary>
        [TableMapping(FieldName = "dish_sale_out_portions_id", PrimaryKey = true)]
        public long DishSaleOutPortionsId { get; set; }

        /// <summary>
        /// 菜品ID
        /// </summary>
		[TableMapping(FieldName = "dish_id")]
		public Int32 DishId { get; set; }

        /// <summary>
        /// 规格ID
        /// </summary>	
        [TableMapping(FieldName = "dish_portions_id")]
        public int DishPortionsId { get; set; }

        /// <summary>
        /// 估清数量
        /// </summary>	
        [TableMapping(FieldName = "num")]
        public decimal Num { get; set; }

        /// <summary>
        /// 备用字段
        /// </summary>	
        [TableMapping(FieldName = "available_num")]
        public decimal AvailableNum { get; set; }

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
        /// 状态（1-可用 2-禁用）
        /// </summary>	
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// 同步状态（0：未同步、1：已同步）
        /// </summary>	
        [TableMapping(FieldName = "sync_status")]
        public sbyte SyncStatus { get; set; }


    }
}
