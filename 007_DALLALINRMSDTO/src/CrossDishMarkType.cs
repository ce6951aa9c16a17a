using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Values are powers of two, so several marks can be combined into one number.
    /// </summary>
    public enum CrossDishMarkType
    {
        /// <summary>
        /// 催菜
        /// </summary>
        [EnumDescription("催菜")]
        QuickDish = 1,

        /// <summary>
        /// 换台
        /// </summary>
        [EnumDescription("换台")]
        SwitchTable = 2,

        /// <summary>
        /// 转台
        /// </summary>
        [EnumDescription("转台")]
        SwitchDishTable = 4,

        /// <summary>
        /// 退菜
        /// </summary>
        [EnumDescription("退")]
        ReturnDish = 8,

        /// <summary>
        /// 已结账
        /// </summary>
        [EnumDescription("结")]
        Settled = 16,

        /// <summary>
        /// 加急催菜
        /// </summary>
        [EnumDescription("急")]
        UrgentQuickDish = 32,
        Normal = 0,
        CrossAll = 64,
        FirstMark = 128,
        WaitingTransfer = 256,

    }
}
