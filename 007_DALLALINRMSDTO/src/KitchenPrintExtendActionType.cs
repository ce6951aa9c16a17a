using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Values start at 1: forbid, redirect or add extra prints.
    /// </summary>
    public enum KitchenPrintExtendActionType
    {
        /// <summary>
        /// 禁打
        /// </summary>
        [EnumDescription("禁打")]
        Forbid = 1,

        /// <summary>
        /// 转打
        /// </summary>
        [EnumDescription("转打")]
        MoveOut = 2,

        /// <summary>
        /// 多打
        /// </summary>
        [EnumDescription("多打")]
        ExtraAdd = 3
    }
}
