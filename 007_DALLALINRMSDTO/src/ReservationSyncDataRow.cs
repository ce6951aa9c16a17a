using System;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 电商预定修改单一数据类
    /// </summary>
    public class ReservationSyncDataRow
    {
        /// <summary>
        /// 电商预定操作类型
        /// </summary>
        public string TableName { get; set; }
        /// <summary>
        /// 要操作的对应ID
        /// </summary>
        public uint PK { get; set; }
        /// <summary>
        /// 时间戳
        /// </summary>
        public DateTime TimeStamp { get; set; }
    }
}
