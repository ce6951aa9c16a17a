/*
 * Holds one order exception row of the upload_order_exception table, keyed by a long
 * order_exception_id. Each row carries the exception type and amount, the previous and latest
 * settle times, the linked consumption id, and the reason, authorizer, dish, table and discount
 * text. RMS_MAIN_TABLE repeats the table name in the class attribute as a separate constant, so
 * renaming the table means changing both.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 上传order_exception数据
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "upload_order_exception")]
    public class UploadOrderExceptionInfo : Model
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "upload_order_exception";

        /// <summary>
        /// 订单异常ID（对应orderspt差异表ID）
        /// </summary>
        [TableMapping(FieldName = "order_exception_id", PrimaryKey = true)]
        public long OrderExceptionId { get; set; }
        /// <summary>
        /// 异常类型
        /// </summary>
        [TableMapping(FieldName = "exception_type")]
        public int ExceptionType { get; set; }
        /// <summary>
        /// 异常金额
        /// </summary>
        [TableMapping(FieldName = "exception_amount")]
        public decimal ExceptionAmount { get; set; }
        /// <summary>
        /// 上次结算时间
        /// </summary>
        [TableMapping(FieldName = "previous_settle_time")]
        public DateTime PreviousSettleTime { get; set; }
        /// <summary>
        /// 结算时间
        /// </summary>
        [TableMapping(FieldName = "last_settle_time")]
        public DateTime LastSettleTime { get; set; }
        /// <summary>
        /// 操作时间
        /// </summary>
        [TableMapping(FieldName = "operation_time")]
        public DateTime OperationTime { get; set; }
        /// <summary>
        /// 交易id
        /// </summary>
        [TableMapping(FieldName = "consumption_id")]
        public long ConsumptionId { get; set; }
        /// <summary>
        /// 异常原因
        /// </summary>
        [TableMapping(FieldName = "reason")]
        public string Reason { get; set; }
        /// <summary>
        /// 授权人
        /// </summary>
        [TableMapping(FieldName = "authorizer")]
        public string Authorizer { get; set; }
        /// <summary>
        /// 菜品名称
        /// </summary>
        [TableMapping(FieldName = "dish_name")]
        public string DishName { get; set; }
        /// <summary>
        /// 桌台名称
        /// </summary>
        [TableMapping(FieldName = "table_name")]
        public string TableName { get; set; }
        /// <summary>
        /// 折扣
        /// </summary>
        [TableMapping(FieldName = "discount")]
        public string Discount { get; set; }
        /// <summary>
        /// Unlike the fields above, the last four properties carry no summary of their own. Only
        /// their column mapping describes them.
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }
        /// <summary>
        /// StatusCode is an int with no range check here.
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
        /// <summary>
        /// CreatedBy holds an int identifier, while Authorizer above is free text.
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }
        /// <summary>
        /// SyncStatus is an sbyte here, not an int, so it only holds -128 to 127. Code that copies
        /// it to or from the int sync fields of other models needs a cast, and values outside that
        /// range overflow.
        /// </summary>
        [TableMapping(FieldName = "sync_status")]
        public sbyte SyncStatus { get; set; }
    }
}
