using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 酒水费状态 1正常 2酒费已完结 3取消 4过期
    /// </summary>
    public enum WineSaveStoreStatus
    {
        /// <summary>
        /// Later members follow implicitly: Over 2, Cancel 3, Expire 4.
        /// </summary>
        OK = 1,
        Over,
        Cancel,
        Expire,
    }
}
