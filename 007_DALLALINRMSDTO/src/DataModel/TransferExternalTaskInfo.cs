/*
 * Holds one task row of the transfer_external_task table for one business date. Per the field
 * comment, ExternalStatus is 0 pending, 1 succeeded or 2 failed, and ErrorMsg carries the failure
 * reason.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// ExternalStatus is a plain int, so any value outside 0–2 is stored and returned unchanged.
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "transfer_external_task")]
    public class TransferExternalTaskInfo : Model
    {
        /// <summary>
        /// 任务ID
        /// </summary>
        [TableMapping(FieldName = "task_id", PrimaryKey = true)]
        public int TaskId { get; set; }
        /// <summary>
        /// 营业日期
        /// </summary>
        [TableMapping(FieldName = "business_date")]
        public DateTime BusinessDate { get; set; }
        /// <summary>
        /// 任务执行状态 0：待执行 1：成功 2：失败
        /// </summary>
        [TableMapping(FieldName = "external_status")]
        public int ExternalStatus { get; set; }
        /// <summary>
        /// 任务添加时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }
        /// <summary>
        /// 失败原因
        /// </summary>
        [TableMapping(FieldName = "error_msg")]
        public string ErrorMsg { get; set; }
    }
}
