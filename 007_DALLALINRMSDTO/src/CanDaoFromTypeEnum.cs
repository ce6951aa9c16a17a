/*
 * Maps numeric order-source codes to display text through EnumDescription. Each member name only
 * repeats its number, so the attribute text is what tells the codes apart.
 */
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    public enum CanDaoFromTypeEnum
    {
        /// <summary>
        /// Codes 1, 2, 3, 10 and 11 share one description, so that text alone cannot tell them
        /// apart.
        /// </summary>
        [EnumDescription("餐道外卖")]
        Type1 = 1,

        [EnumDescription("餐道外卖")]
        Type2 = 2,

        [EnumDescription("餐道外卖")]
        Type3 = 3,

        [EnumDescription("餐道外卖")]
        Type10 = 10,

        [EnumDescription("餐道外卖")]
        Type11 = 11,

        [EnumDescription("饿了么")]
        Type20 = 20,

        /// <summary>
        /// Codes 21 and 31 carry the same description.
        /// </summary>
        [EnumDescription("美团")]
        Type21 = 21,

        [EnumDescription("百度")]
        Type22 = 22,

        [EnumDescription("点我吧")]
        Type25 = 25,

        [EnumDescription("京东到家")]
        Type26 = 26,

        [EnumDescription("邻趣")]
        Type27 = 27,

        [EnumDescription("到家美食")]
        Type28 = 28,

        [EnumDescription("有赞商城")]
        Type29 = 29,

        [EnumDescription("12306订票网")]
        Type30 = 30,

        [EnumDescription("美团")]
        Type31 = 31,

        [EnumDescription("美团堂食")]
        Type32 = 32,

        [EnumDescription("滴滴外卖")]
        Type33 = 33,

        /// <summary>
        /// Codes 36, 100 and 101 share this description.
        /// </summary>
        [EnumDescription("口碑外卖")]
        Type36 = 36,
        /// <summary>
        /// An attribute still applies to the next member across a blank line, so this text belongs
        /// to Type37.
        /// </summary>
        [EnumDescription("饿百零售")]

        Type37 = 37,
        [EnumDescription("美团新零售")]

        Type38 = 38,
        [EnumDescription("食派士")]

        Type39 = 39,
        [EnumDescription("第三方Pos")]
        Type99 = 99,

        [EnumDescription("口碑外卖")]
        Type100 = 100,

        [EnumDescription("口碑外卖")]
        Type101 = 101,
    }
}
