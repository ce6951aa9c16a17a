using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.TakeNumber
{
    /// <summary>
    /// 取餐状态
    /// </summary>
    public enum TakeMeelStatus
    {
        /// <summary>
        /// 制作中
        /// </summary>
        [Description("制作中")]
        InProduction = 1,
        /// <summary>
        /// 未取餐
        /// </summary>
        [Description("未取餐")]
        NotPickedUp = 2,
        /// <summary>
        /// 已取餐
        /// </summary>
        [Description("已取餐")]
        PickedUp = 3,
    }
}
