using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;
using System.Xml.Serialization;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    ///  厨师员工出勤记录表
    /// </summary>
    [TableMapping(TableName = "kds_staff_attendance_log")]
    public class KdsStaffAttendanceLogInfo : Model
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "kds_staff_attendance_log";

        /// <summary>
        /// Maps one row of kds_staff_attendance_log, one work shift for one staff member. JobType
        /// and AttendanceType use different code sets. JobType is 0 cook, 1 ware, 2 seller and 3
        /// mixing, while AttendanceType is 0 cook and 1 waiter. TotalWorkMinutes is decimal minutes
        /// with up to 8 places. For example, 12:10:00 to 12:12:11 is 2 min 11 s, which is 131/60,
        /// about 2.18333333. BusinessDate is the business day of the shift, which can differ from
        /// the calendar day of StartWorkTime. An open shift has EndWorkTime at DateTime.MinValue.
        /// </summary>
        public KdsStaffAttendanceLogInfo() { }

        /// <summary>
        ///  厨师出勤ID
        /// </summary>
        [TableMapping(PrimaryKey = true, FieldName = "id")]
        public long Id { get; set; }

        /// <summary>
        ///  厨师员工ID
        /// </summary>
        [TableMapping(FieldName = "staff_id")]
        public int StaffId { get; set; }

        /// <summary>
        ///  岗位     0:cook(厨师) , 1:ware (传菜员), 2 : seller(服务员), 3:mixing(调酒师)
        /// </summary>
        [TableMapping(FieldName = "job_type")]
        public int JobType { get; set; }

        /// <summary>
        ///  开始上班时间，数据类型为DateTime，以年月日 时分秒，例如2015-10-02 12:10:00
        /// </summary>
        [TableMapping(FieldName = "start_work_time")]
        public DateTime StartWorkTime { get; set; }

        /// <summary>
        ///  结束上班时间，数据类型为DateTime，以年月日 时分秒，例如2015-10-02 12:12:11
        /// </summary>
        [TableMapping(FieldName = "end_work_time")]
        public DateTime EndWorkTime { get; set; }

        /// <summary>
        ///  开始上班设备ID
        /// </summary>
        [TableMapping(FieldName = "start_work_device_id")]
        public long StartWorkDeviceId { get; set; }

        /// <summary>
        ///  结束那班设备ID
        /// </summary>
        [TableMapping(FieldName = "end_work_device_id")]
        public long EndWorkDeviceId { get; set; }

        /// <summary>
        ///  上班营业日
        /// </summary>
        [TableMapping(FieldName = "business_date")]
        public DateTime BusinessDate { get; set; }

        /// <summary>
        ///  出勤类型， 0 厨师 1 服务员
        /// </summary>
        [TableMapping(FieldName = "attendance_type")]
        public int AttendanceType { get; set; }

        /// <summary>
        ///  上班时长  最多8位小数
        /// </summary>
        [TableMapping(FieldName = "total_work_minutes")]
        public decimal TotalWorkMinutes { get; set; }

        /// <summary>
        ///  创建者业务实体Id
        /// </summary>
        [TableMapping(FieldName = "created_org")]
        public int CreatedOrg { get; set; }

        /// <summary>
        ///  创建人Id
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        /// <summary>
        ///  创建日期
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        ///  修改人ID
        /// </summary>
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }

        /// <summary>
        ///  修改日期
        /// </summary>
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        ///  信息状态
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        ///  数据同步状态
        /// </summary>
        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }
    }
}
