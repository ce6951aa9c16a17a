using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Values start at 1; chooses how text wider than the field is handled.
    /// </summary>
    public enum OverCutType
    {
        /// <summary>
        /// 截断左端
        /// </summary>
        [EnumDescription("截断左端")]
        CutLeft = 1,

        /// <summary>
        /// 截断右端
        /// </summary>
        [EnumDescription("截断右端")]
        CutRight = 2,

        /// <summary>
        /// 换行
        /// </summary>
        [EnumDescription("换行")]
        ChangeLine = 3,

        /// <summary>
        /// 打印省略号
        /// </summary>
        [EnumDescription("省略号")]
        ShowOmit = 4
    }
}
