using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 即起即结菜品划菜日志
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "settlement_direct_dish_log")]
    public class SettlementDirectDishLog : Model
    {
        /// <summary>
        /// 日志ID
        /// </summary>
        [TableMapping(FieldName = "log_id", PrimaryKey = true)]
        public Int64 LogId { get; set; }

        /// <summary>
        /// 结算日志ID
        /// </summary>
        [TableMapping(FieldName = "settlement_log_id")]
        public Int64 SettlementLogId { get; set; }

        /// <summary>
        /// 商品ID
        /// </summary>
        [TableMapping(FieldName = "dish_id")]
        public Int32 DishId { get; set; }

        /// <summary>
        /// 规格ID
        /// </summary>
        [TableMapping(FieldName = "unit_id")]
        public Int32 UnitId { get; set; }

        /// <summary>
        /// 上次销售量
        /// </summary>
        [TableMapping(FieldName = "last_sale_num")]
        public Decimal LastSaleNum { get; set; }

        /// <summary>
        /// 划菜量
        /// </summary>
        [TableMapping(FieldName = "dish_sale_num")]
        public Decimal DishSaleNum { get; set; }

        /// <summary>
        /// 状态[1-正常 0-删除]
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public Int32 StatusCode { get; set; }
    }
}
