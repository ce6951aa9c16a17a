using System;
using System.Collections.Generic;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// order_dish_request_mapping表的实体类：点菜明细与做法的对应，含做法价格、数量和退做法数量
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "order_dish_request_mapping")]
    public class OrderDishRequestMappingInfo : Model
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "order_dish_request_mapping";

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
        /// 做法数量相对菜品数量的倍数，大于0时做法数量随菜品数量变化
        /// </summary>
        [TableMapping(FieldName = "dish_num_multiple")]
        public decimal DishNumMultiple { get; set; }

        /// <summary>
        /// 原始做法数量（宴会按桌数放大前）
        /// </summary>
        [TableMapping(FieldName = "request_num_original")]
        public decimal RequestNumOriginal { get; set; }

        /// <summary>
        /// 是否手工做法（手工录入名称和价格）
        /// </summary>
        [TableMapping(FieldName = "is_manual")]
        public bool IsManual { get; set; }

        /// <summary>
        /// 0正常
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
        /// <summary>
        /// 做法金额（打印用）：打印做法时按做法价格×做法数量写入，不计价的做法写 0；不存库
        /// </summary>
        public decimal RequestPriceAmount { get; set; }
    }
}
