/*
 * Represents one row of order_dish_operation_authorizer as a serializable Model. Each
 * auto-property is mapped to a column by TableMapping, and operation_authorizer_id is the primary
 * key. OrderDishId is a long, the same type as OrderDishInfo.OrderDishId. The mapped properties
 * have the same names, types and columns as OrderDishOperationAuthorizerHistoryInfo, and the only
 * extra member is the RMS_MAIN_TABLE constant.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;
namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// The TableName string is repeated in RMS_MAIN_TABLE below. The two are separate literals, so
    /// renaming the table means editing both.
    /// </summary>
    [TableMapping(TableName = "order_dish_operation_authorizer")]
    [Serializable]
    /// <summary>
    /// 订单菜式操作授权
    /// </summary>
    public class OrderDishOperationAuthorizerInfo : Model
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "order_dish_operation_authorizer";

        #region Public Property
        /// <summary>
        /// 操作授权ID
        /// </summary>
        [TableMapping(FieldName = "operation_authorizer_id", PrimaryKey = true)]
        public long OperationAuthorizerId { get; set; }

        /// <summary>
        /// 0其它
        /// </summary>
        [TableMapping(FieldName = "operation_type")]
        public int OperationType { get; set; }

        /// <summary>
        /// 操作者
        /// </summary>
        [TableMapping(FieldName = "operator")]
        public int Operator { get; set; }

        /// <summary>
        /// 授权者
        /// </summary>
        [TableMapping(FieldName = "authorizer")]
        public int Authorizer { get; set; }

        /// <summary>
        /// 授权时间
        /// </summary>
        [TableMapping(FieldName = "authorize_time")]
        public DateTime AuthorizeTime { get; set; }

        /// <summary>
        /// 0正常
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// 原因
        /// </summary>
        [TableMapping(FieldName = "operation_reason_id")]
        public int OperationReasonId { get; set; }

        /// <summary>
        /// 操作费用
        /// </summary>
        [TableMapping(FieldName = "operation_amount")]
        public decimal OperationAmount { get; set; }

        /// <summary>
        /// 操作前的值
        /// </summary>
        [TableMapping(FieldName = "operation_before_value")]
        public decimal OperationBeforeValue { get; set; }

        /// <summary>
        /// 操作后的值
        /// </summary>
        [TableMapping(FieldName = "operation_after_value")]
        public decimal OperationAfterValue { get; set; }

        /// <summary>
        /// 授权菜品ID
        /// </summary>
        [TableMapping(FieldName = "order_dish_id")]
        public long OrderDishId { get; set; }
        #endregion
    }
}
