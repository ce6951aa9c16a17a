/*
 * Holds one text entry of the auto_upgrade_bill_log table, tied to an upgrade bill through
 * UpgradeBillId.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// Only upgrade_bill_log_id is the key here. UpgradeBillId is a plain column, so many log rows
    /// can share one bill, one row per logged step or message.
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "auto_upgrade_bill_log")]
    public class AutoUpgradeBillLogInfo : Model
    {
        /// <summary>
        /// 升级单pk
        /// </summary>
        [TableMapping(FieldName = "upgrade_bill_log_id", PrimaryKey = true)]
        public int UpgradeBillLogId { get; set; }
        /// <summary>
        /// 升级单ID
        /// </summary>
        [TableMapping(FieldName = "upgrade_bill_id")]
        public int UpgradeBillId { get; set; }
        /// <summary>
        /// 升级日志内容
        /// </summary>
        [TableMapping(FieldName = "log_text")]
        public string LogText { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }
        /// <summary>
        /// 同步状态
        /// </summary>
        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }
    }
}
