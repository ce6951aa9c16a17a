using DALLALIN.RMS.Infrastructure;
using System;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Flags enum, so 3 means both quick dish and taken out.
    /// </summary>
    [Flags]
    public enum KitchenRemarkType
    {
        None = 0,
        /// <summary>
        /// 催菜
        /// </summary>
        [EnumDescription("已催菜")]
        QuickDish = 1,
        /// <summary>
        /// 起菜
        /// </summary>
        [EnumDescription("已起菜")]
        TakeOut = 2,

        /// <summary>
        /// 备注叫起时间
        /// </summary>
        [EnumDescription("已叫起")]
        Called = 4,

        /// <summary>
        /// 加急催菜
        /// </summary>
        [EnumDescription("加急催菜")]
        UrgentQuickDish = 8,
        Printed = 16,
        HangNamePrinted = 32,
        WaitTake = 64,
        /// <summary>
        /// 称重菜，默认待划
        /// </summary>
        WeighDish = 128,
    }
}
