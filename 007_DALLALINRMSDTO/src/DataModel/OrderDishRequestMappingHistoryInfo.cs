/*
 * Represents one row of order_dish_request_mapping_history as a serializable Model, with each
 * auto-property mapped to a column by TableMapping and mapping_id as the primary key. OrderDishId
 * is a long, matching OrderDishInfo.OrderDishId, while RequestId is an int. The price, quantity,
 * discount and returned quantity are decimals stored exactly as assigned, and no member computes
 * one from another.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;
namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// No RMS_MAIN_TABLE constant is declared here, so the table name exists only in this attribute
    /// string. RequestNum and ReturnRequestNum are both decimals, so fractional values such as 0.5
    /// are accepted, and neither is checked against the other.
    /// </summary>
    [TableMapping(TableName = "order_dish_request_mapping_history")]
    [Serializable]
    public class OrderDishRequestMappingHistoryInfo : Model
    {
        /// <summary>
        /// 订单菜式做法映射ID
        /// </summary>
        [TableMapping(FieldName = "mapping_id", PrimaryKey = true)]
        public long MappingId { get; set; }

        /// <summary>
        /// 订单菜式ID
        /// </summary>
        [TableMapping(FieldName = "order_dish_id")]
        public long OrderDishId { get; set; }

        /// <summary>
        /// 做法ID
        /// </summary>
        [TableMapping(FieldName = "request_id")]
        public int RequestId { get; set; }

        /// <summary>
        /// 做法名称
        /// </summary>
        [TableMapping(FieldName = "request_name")]
        public string RequestName { get; set; }

        /// <summary>
        /// 做法价格
        /// </summary>
        [TableMapping(FieldName = "request_price")]
        public decimal RequestPrice { get; set; }

        /// <summary>
        /// 做法数量
        /// </summary>
        [TableMapping(FieldName = "request_num")]
        public decimal RequestNum { get; set; }

        /// <summary>
        /// 做法折扣
        /// </summary>
        [TableMapping(FieldName = "discount")]
        public decimal Discount { get; set; }

        /// <summary>
        /// 退菜数量
        /// </summary>
        [TableMapping(FieldName = "return_request_num")]
        public decimal ReturnRequestNum { get; set; }

        /// <summary>
        /// 扩展条目ID
        /// </summary>
        [TableMapping(FieldName = "extend_item_id")]
        public long ExtendItemId { get; set; }

        /// <summary>
        /// 菜品类型ID(扩展字段使用)
        /// </summary>
        [TableMapping(FieldName = "extend_item_type")]
        public int ExtendItemType { get; set; }

        /// <summary>
        /// 0正常
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
    }
}
