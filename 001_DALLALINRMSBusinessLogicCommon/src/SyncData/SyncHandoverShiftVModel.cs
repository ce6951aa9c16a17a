/*
 * Holds one shift setting: serial, name, begin and end times, and audit fields. BeginTime and
 * EndTime are TimeSpan values, a time of day with no date. Nothing here requires EndTime to exceed
 * BeginTime, so EndTime may be stored below BeginTime, for a shift that crosses midnight.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    /// <summary>
    /// 交接班设置（数据模型）
    /// </summary>
    public class SyncHandoverShiftVModel
    {
        /// <summary>
        /// Id and OrgId are plain longs and are 0 until set.
        /// </summary>
        public long Id { get; set; }
        public long OrgId { get; set; }
        /// <summary>
        /// 班次编号
        /// </summary>
        public string ShiftSerial { get; set; }
        /// <summary>
        /// 班次名称
        /// </summary>
        public string ShiftName { get; set; }
        /// <summary>
        /// 班次开始时间
        /// </summary>
        public TimeSpan BeginTime { get; set; }
        /// <summary>
        /// 班次结束时间
        /// </summary>
        public TimeSpan EndTime { get; set; }
        public long CreatedOrg { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public long ModifiedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
        public int StatusCode { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}
