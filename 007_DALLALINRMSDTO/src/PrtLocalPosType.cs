using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 支持门店类型：1、全部，2、本机
    /// </summary>
    public enum PrtLocalPosType
    {
        /// <summary>
        /// 全部
        /// </summary>
        [EnumDescription("全部")]
        All = 1,

        /// <summary>
        /// 本机
        /// </summary>
        [EnumDescription("本机")]
        LocalPos = 2
    }
}
