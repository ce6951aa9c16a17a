/*
 * Holds one row of the dining_order_log table as a serializable entity, each property bound by a
 * TableMapping attribute to its column, with dining_order_log_id as the primary key.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// Its columns, names and property types match DiningOrderLogHistoryInfo one for one, so a
    /// column added to either table needs the same property added to the other class.
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "dining_order_log")]
    public class DiningOrderLogInfo : Model
    {
        /// <summary>
        /// 订单日志主键
        /// </summary>
        [TableMapping(FieldName = "dining_order_log_id", PrimaryKey = true)]
        public long DiningOrderLogId { get; set; }

        /// <summary>
        /// 订单编号
        /// </summary>
        [TableMapping(FieldName = "order_id")]
        public long OrderId { get; set; }

        /// <summary>
        /// 日志创建人
        /// </summary>
        [TableMapping(FieldName = "create_by")]
        public int CreateBy { get; set; }

        /// <summary>
        /// 日志创建时间
        /// </summary>
        [TableMapping(FieldName = "create_on")]
        public DateTime CreateOn { get; set; }

        /// <summary>
        /// 授权人
        /// </summary>
        [TableMapping(FieldName = "authorizer")]
        public int Authorizer { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [TableMapping(FieldName = "remark")]
        public string Remark { get; set; }
    }
}
