using System;
using System.Collections.Generic;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// request表的实体类：做法（打印归类）
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "request")]
    public class RequestInfo : Model
    {
        /// <summary>
        /// 做法ID
        /// </summary>
        [TableMapping(FieldName = "request_id", PrimaryKey = true)]
        public int RequestId { get; set; }

        /// <summary>
        /// 编号
        /// </summary>
        [TableMapping(FieldName = "request_serial")]
        public string RequestSerial { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [TableMapping(FieldName = "request_name")]
        public string RequestName { get; set; }

        /// <summary>
        /// 助记码
        /// </summary>
        [TableMapping(FieldName = "mnemonic_code")]
        public string MnemonicCode { get; set; }

        /// <summary>
        /// 价格
        /// </summary>
        [TableMapping(FieldName = "request_price")]
        public decimal RequestPrice { get; set; }

        /// <summary>
        /// 做法分类ID
        /// </summary>
        [TableMapping(FieldName = "request_type_id")]
        public int RequestTypeId { get; set; }

        /// <summary>
        /// 是否为加料(RequestORPractive)
        /// </summary>
        [TableMapping(FieldName = "is_request_num")]
        public int IsRequestNum { get; set; }

        /// <summary>
        /// 加料数量是否随菜品数量(RequestNumEnum)
        /// </summary>
        [TableMapping(FieldName = "is_request_num_with_dish")]
        public int IsRequestNumWithDish { get; set; }

        /// <summary>
        /// 是否系统内置 1是
        /// </summary>
        [TableMapping(FieldName = "is_system")]
        public int IsSystem { get; set; }

        /// <summary>
        /// 排序码
        /// </summary>
        [TableMapping(FieldName = "sort_index")]
        public decimal SortIndex { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 状态 1有效
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
    }
}
