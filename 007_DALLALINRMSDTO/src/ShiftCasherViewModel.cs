using DALLALIN.RMS.DTO.DataModel;
using System;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 营业员交班记录
    /// </summary>
    public class ShiftCasherViewModel
    {
        /// <summary>
        /// 交班日志ID
        /// </summary>
        public long SettlementLogId { get; set; }

        /// <summary>
        /// Identifies the employee whose shift record this is; the view also carries login name and
        /// display name separately.
        /// </summary>
        public int UserId { get; set; }
        /// <summary>
        /// 登录员工名
        /// </summary>
        public string LoginName { get; set; }
        /// <summary>
        /// 员工名称
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 负责收银的员工
        /// </summary>
        public string Cashiers { get; set; }

        /// <summary>
        ///  交班时间
        /// </summary>
        public DateTime SettlementTime { get; set; }
        /// <summary>
        /// 交班类型
        /// </summary>
        public int ShiftType { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 营业日期
        /// </summary>
        public DateTime BusinessDate { get; set; }


        /// <summary>
        /// ip地址
        /// </summary>
        public string IP { get; set; }
        /// <summary>
        /// 当前终端号
        /// </summary>
        public int TerminalId { get; set; }
    }
}
