using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Wine
{
    /// <summary>
    /// 存酒菜系操作场景
    /// </summary>
    public enum WineDishScene
    {
        /// <summary>
        /// 本店
        /// </summary>
        [Description("本店")]
        ThisShop = 1,

        /// <summary>
        /// 跨店
        /// </summary>
        [Description("跨店")]
        CrossShop = 2,
    }
}
