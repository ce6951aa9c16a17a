using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 交班类型
    /// </summary>
    public enum ShiftExchangeType
    {
        /// <summary>
        /// 收银员交班
        /// </summary>
        [EnumDescription("收银员交班")]
        Operator = 1,

        /// <summary>
        /// 时段交班
        /// </summary>
        [EnumDescription("时段交班")]
        PointInTime = 2,

        /// <summary>
        /// 本机交班
        /// </summary>
        [EnumDescription("本机交班")]
        Computer = 3
    }
}
