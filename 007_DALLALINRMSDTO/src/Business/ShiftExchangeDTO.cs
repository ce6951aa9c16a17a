using System;

namespace DALLALIN.RMS.DTO.Business
{
    /// <summary>
    /// 交班请求
    /// </summary>
    public class ShiftExchangeDTO
    {
        /// <summary>
        /// 操作员（员工ID）
        /// </summary>
        public int OperatorLoginName { get; set; }

        /// <summary>
        /// 收银员员工ID
        /// </summary>
        public int CasherStaffId { get; set; }

        /// <summary>
        /// 收银机ID
        /// </summary>
        public int ComputerId { get; set; }

        /// <summary>
        /// 营业日期
        /// </summary>
        public DateTime BusinessDate { get; set; }

        /// <summary>
        /// 交班数据的开始时间（日结时使用，MinValue不限）
        /// </summary>
        public DateTime Start { get; set; }

        /// <summary>
        /// 交班数据的结束时间（日结时使用）
        /// </summary>
        public DateTime End { get; set; }

        /// <summary>
        /// 是否包含云端（线上）数据
        /// </summary>
        public bool ContainOnLineData { get; set; }

        /// <summary>
        /// 是否合并其他操作员的数据
        /// </summary>
        public bool MergeOtherOperator { get; set; }

        /// <summary>
        /// 没有交班数据时是否也记录交班
        /// </summary>
        public bool IsRecordEmpty { get; set; }

        /// <summary>
        /// 要打印的单据ID
        /// </summary>
        public long PrintBillId { get; set; }

        /// <summary>
        /// 交班预计金额
        /// </summary>
        public ShiftPatternList ShiftPatternAmountList { get; set; }
    }
}
