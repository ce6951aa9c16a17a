using DALLALIN.RMS.Infrastructure;
using System;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Flags enum. Zero carries the all caption, and 1 and 2 can be combined, so 3 means both.
    /// </summary>
    [Flags]
    public enum DishAddtionAttributeType
    {
        /// <summary>
        /// 全部
        /// </summary>
        [EnumDescription("全部")]
        None = 0,
        /// <summary>
        /// 特色菜
        /// </summary>
        [EnumDescription("特色菜")]
        Specialty = 1,
        /// <summary>
        /// 时价菜
        /// </summary>
        [EnumDescription("时价菜")]
        Random = 2,
    }
}
