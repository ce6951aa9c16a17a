/*
 * Over- and under-line choices for printed text, each with a display description.
 */
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// UpAndDownLine is 3, which equals UpLine (1) plus DownLine (2).
    /// </summary>
    public enum LineType
    {
        [EnumDescription("无")]
        None = 0,

        /// <summary>
        /// 上划线
        /// </summary>
        [EnumDescription("上划线")]
        UpLine = 1,

        /// <summary>
        /// 下划线
        /// </summary>
        [EnumDescription("下划线")]
        DownLine = 2,

        /// <summary>
        /// 上下划线
        /// </summary>
        [EnumDescription("上下划线")]
        UpAndDownLine = 3
    }
}
