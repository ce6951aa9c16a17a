/*
 * Maps the mem_reward_strategy table, one reward strategy per row. A row holds a serial number, a
 * name and a total_awards count, plus begin and end dates and begin and end time strings. It also
 * holds a goal type, enable and all-organization flags, and auditor, audit status and audit time
 * fields. Creator, modifier, status and sync columns follow. Each property is bound to its column
 * by TableMapping, with reward_strategy_id as primary key. Rows of mem_reward_strategy_map carry
 * the same reward_strategy_id in an int column and pair it with organization ids. The class holds
 * no logic of its own.
 */
using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// BeginDate and EndDate are DateTime values, but BeginTime and EndTime are strings, so any
    /// comparison against a clock time has to parse them, and this class fixes no format for that
    /// text. IsEnabled, IsAllOrganization, GoalType and AuditStatus are plain ints whose codes are
    /// not defined here. AuditTime is not nullable, so a row with no audit still holds a value; if
    /// left unset it reads as DateTime.MinValue, as the other DateTime properties do. SyncStatus is
    /// int here, while the bi_customer models use sbyte for the same column name.
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "mem_reward_strategy")]
    public class MemRewardStrategyInfo : Model
    {

        /// <summary>
        /// reward_strategy_id
        /// </summary>		
        [TableMapping(FieldName = "reward_strategy_id", PrimaryKey = true)]
        public int RewardStrategyId { get; set; }

        /// <summary>
        /// serial_no
        /// </summary>		
        [TableMapping(FieldName = "serial_no")]
        public string SerialNo { get; set; }

        /// <summary>
        /// strategy_name
        /// </summary>		
        [TableMapping(FieldName = "strategy_name")]
        public string StrategyName { get; set; }

        /// <summary>
        /// total_awards
        /// </summary>		
        [TableMapping(FieldName = "total_awards")]
        public int TotalAwards { get; set; }

        /// <summary>
        /// begin_date
        /// </summary>		
        [TableMapping(FieldName = "begin_date")]
        public DateTime BeginDate { get; set; }

        /// <summary>
        /// end_date
        /// </summary>		
        [TableMapping(FieldName = "end_date")]
        public DateTime EndDate { get; set; }

        /// <summary>
        /// begin_time
        /// </summary>		
        [TableMapping(FieldName = "begin_time")]
        public string BeginTime { get; set; }

        /// <summary>
        /// end_time
        /// </summary>		
        [TableMapping(FieldName = "end_time")]
        public string EndTime { get; set; }

        /// <summary>
        /// goal_type
        /// </summary>		
        [TableMapping(FieldName = "goal_type")]
        public int GoalType { get; set; }

        /// <summary>
        /// description
        /// </summary>		
        [TableMapping(FieldName = "description")]
        public string Description { get; set; }

        /// <summary>
        /// is_enabled
        /// </summary>		
        [TableMapping(FieldName = "is_enabled")]
        public int IsEnabled { get; set; }

        /// <summary>
        /// is_all_organization
        /// </summary>		
        [TableMapping(FieldName = "is_all_organization")]
        public int IsAllOrganization { get; set; }

        /// <summary>
        /// auditor_id
        /// </summary>		
        [TableMapping(FieldName = "auditor_id")]
        public int AuditorId { get; set; }

        /// <summary>
        /// audit_status
        /// </summary>		
        [TableMapping(FieldName = "audit_status")]
        public int AuditStatus { get; set; }

        /// <summary>
        /// audit_time
        /// </summary>		
        [TableMapping(FieldName = "audit_time")]
        public DateTime AuditTime { get; set; }

        /// <summary>
        /// created_org
        /// </summary>		
        [TableMapping(FieldName = "created_org")]
        public int CreatedOrg { get; set; }

        /// <summary>
        /// created_by
        /// </summary>		
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        /// <summary>
        /// created_on
        /// </summary>		
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// modified_by
        /// </summary>		
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }

        /// <summary>
        /// modified_on
        /// </summary>		
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// status_code
        /// </summary>		
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// sync_status
        /// </summary>		
        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }
    }
}
