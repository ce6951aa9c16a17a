/*
 * Row class for the day_settlement_log table. The class TableMapping names the table, each
 * property's TableMapping names its column, and day_settlement_log_id is flagged as the Int64
 * primary key. RMS_MAIN_TABLE repeats the same table name as a constant, so the two strings have
 * to be changed together. HandleStatus, SyncStatus and StatusCode are plain Int32 codes with no
 * range check here.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel.DataModels 
{
    /// <summary>
    /// 表DAY_SETTLEMENT_LOG
    /// </summary>
    [TableMapping(TableName = "day_settlement_log")]
    [Serializable]
    public class DaySettlementLogInfo:Model
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "day_settlement_log";

        /// <summary>
        /// 日结信息ID
        /// </summary>
                        [TableMapping(FieldName = "day_settlement_log_id", PrimaryKey = true)]
        public Int64 DaySettlementLogId { get; set; }

        /// <summary>
        /// 营业日期
        /// </summary>
                        [TableMapping(FieldName = "business_date")]
        public DateTime BusinessDate { get; set; }

        /// <summary>
        /// 处理状态（0=未生成 1=已生成）
        /// </summary>
                        [TableMapping(FieldName = "handle_status")]
        public Int32 HandleStatus { get; set; }

        /// <summary>
        /// 同步状态 （0=未上线 1=已上线）
        /// </summary>
                        [TableMapping(FieldName = "sync_status")]
        public Int32 SyncStatus { get; set; }

        /// <summary>
        /// 统计数据状态（0=未统计 1=已统计）
        /// </summary>
                        [TableMapping(FieldName = "status_code")]
        public Int32 StatusCode { get; set; }

        /// <summary>
        /// 日结时的最大消费ID
        /// </summary>
                        [TableMapping(FieldName = "max_consumption_id")]
        public Int64 MaxConsumptionId { get; set; }

        /// <summary>
        /// 记录创建时间
        /// </summary>
                        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// The constructor sets nothing, so the three status codes start at 0 and BusinessDate and
        /// CreatedOn start at DateTime.MinValue until assigned.
        /// </summary>
        public DaySettlementLogInfo()
        {
        }
    }
}
