using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 对齐方式
    /// </summary>
    public enum TextAlign
    {
        /// <summary>
        /// 左对齐
        /// </summary>
        [EnumDescription("左对齐")]
        Left = 0,

        /// <summary>
        /// 居中
        /// </summary>
        [EnumDescription("居中对齐")]
        Center = 1,

        /// <summary>
        /// 右对齐
        /// </summary>
        [EnumDescription("右对齐")]
        Right = 2
    }
}
