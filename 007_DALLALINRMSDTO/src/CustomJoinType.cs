/*
 * Value kind of a custom join field: text (1) or decimal number (2). No member has the value 0.
 */
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    public enum CustomJoinType
    {
        /// <summary>
        /// 文本类型
        /// </summary>
        [EnumDescription("文本类型")]
        Text = 1,

        /// <summary>
        /// 数字类型
        /// </summary>
        [EnumDescription("数字类型")]
        Decimal = 2
    }
}
