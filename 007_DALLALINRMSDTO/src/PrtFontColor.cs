using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 打印字体颜色
    /// </summary>
    public enum PrtFontColor
    {
        /// <summary>
        /// 黑色
        /// </summary>
        [EnumDescription("黑色")]
        Black = 0,

        /// <summary>
        /// 红色
        /// </summary>
        [EnumDescription("红色")]
        Red = 1
    }
}
