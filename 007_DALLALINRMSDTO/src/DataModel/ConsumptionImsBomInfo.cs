/*
 * Maps one row of the consumption_ims_bom table, keyed by a long id and pointing to a consumption
 * by its long id. The row also carries daily settlement, handling, sync and status codes. Unlike
 * most classes here, it is not marked Serializable, and it exposes its table name as a public
 * constant.
 */
using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// The table name in this attribute and RMS_MAIN_TABLE below are separate literals, so renaming
    /// the table means changing both.
    /// </summary>
    [TableMapping(TableName = "consumption_ims_bom")]
    public class ConsumptionImsBomInfo : Model
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "consumption_ims_bom";
 
        /// <summary>
        /// 餐厅IMS消费流水ID
        /// </summary>
        [TableMapping(PrimaryKey = true, FieldName = "consumption_ims_bom_id")]
        public long ConsumptionImsBomId { get; set; }
        /// <summary>
        /// 消费ID
        /// </summary>
        [TableMapping(FieldName = "consumption_id")]
        public long ConsumptionId { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public System.DateTime CreatedOn { get; set; }
        /// <summary>
        /// 日结状态
        /// </summary>
        [TableMapping(FieldName = "daily_settlement_status")]
        public int DailySettlementStatus { get; set; }
        /// <summary>
        /// 处理状态
        /// </summary>
        [TableMapping(FieldName = "handle_status")]
        public int HandleStatus { get; set; }
        /// <summary>
        /// 同步状态
        /// </summary>
        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
    }
}
