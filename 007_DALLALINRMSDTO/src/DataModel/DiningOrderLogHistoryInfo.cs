using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 用餐订单日志历史,用于签单抹台的时候记录备份负责订单状态日志
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "dining_order_log_history")]
    public class DiningOrderLogHistoryInfo : Model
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
