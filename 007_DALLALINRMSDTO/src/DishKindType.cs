using System;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 菜类型类别
    /// </summary>
    [Flags]
    public enum DishKindType
    {
        /// <summary>
        /// 全部
        /// </summary>
        All = 0,

        /// <summary>
        /// 普通菜
        /// </summary>
        Normal = 1,

        /// <summary>
        /// 套餐菜
        /// </summary>
        Package = 2,

        /// <summary>
        /// 多吃菜
        /// </summary>
        Multi = 4,
        /// <summary>
        /// 单品菜：非套餐、非多吃
        /// </summary>
        Pure = 8
    }
}
