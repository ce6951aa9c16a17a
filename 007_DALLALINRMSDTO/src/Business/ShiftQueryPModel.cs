using System;

namespace DALLALIN.RMS.DTO.Business
{
    /// <summary>
    /// 向云端（ROM）查询交班、日结数据的条件
    /// </summary>
    public class ShiftQueryPModel
    {
        /// <summary>
        /// 操作员ID（0不限）
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// 排除的操作员ID
        /// </summary>
        public int ExcludeUserId { get; set; }

        /// <summary>
        /// 结账流水ID（-1按日结统计）
        /// </summary>
        public long SettlementId { get; set; }

        /// <summary>
        /// 收银机ID（0不限）
        /// </summary>
        public int TerminalId { get; set; }

        /// <summary>
        /// 营业日期（MinValue不限）
        /// </summary>
        public DateTime? BusinessDate { get; set; }

        /// <summary>
        /// 开始时间（MinValue不限）
        /// </summary>
        public DateTime? StartTime { get; set; }

        /// <summary>
        /// 上次交班时间
        /// </summary>
        public DateTime LastShiftDateTime { get; set; }

        /// <summary>
        /// 是否合并其他操作员的数据
        /// </summary>
        public bool MergeOtherOperator { get; set; }

        /// <summary>
        /// 是否只查线上数据
        /// </summary>
        public bool isOnlineData { get; set; }

        /// <summary>
        /// 日结开始日期
        /// </summary>
        public DateTime BeginDate { get; set; }

        /// <summary>
        /// 日结结束日期
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// 营业时段ID（0全部）
        /// </summary>
        public int BusinessTimespanId { get; set; }

        /// <summary>
        /// 复制一份查询条件（按操作员分别查询时使用）
        /// </summary>
        public ShiftQueryPModel DeepClone()
        {
            return (ShiftQueryPModel)MemberwiseClone();
        }
    }
}
