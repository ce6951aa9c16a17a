using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 商品套餐类型
    /// </summary>
    public enum PackageCategoryType
    {
        /// <summary>
        /// Zero means no package type and has no caption, so lookups of the display text for this
        /// value get no description.
        /// </summary>
        None = 0,

        /// <summary>
        /// 普通组
        /// </summary>
        [EnumDescription("普通")]
        Normal = 1,

        /// <summary>
        /// 分组
        /// </summary>
        [EnumDescription("分组")]
        Group = 2,

        /// <summary>
        /// 临时组
        /// </summary>
        [EnumDescription("临时")]
        Temporary = 3,

        /// <summary>
        /// 宴席
        /// </summary>
        [EnumDescription("宴席")]
        Banquet = 4
    }
}
