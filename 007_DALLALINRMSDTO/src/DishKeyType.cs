using System;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 菜品关键字搜索类型
    /// </summary>
    [Flags]
    public enum DishKeyType
    {
        /// <summary>
        /// Flags: Serial, Name and Code combine, so 7 searches all three.
        /// </summary>
        None = 0, 

        /// <summary>
        /// 菜品编号搜索
        /// </summary>
        Serial = 1,

        /// <summary>
        /// 菜品名称搜索
        /// </summary>
        Name = 2,

        /// <summary>
        /// 菜品速记码搜索
        /// </summary>
        Code = 4
    }
}
