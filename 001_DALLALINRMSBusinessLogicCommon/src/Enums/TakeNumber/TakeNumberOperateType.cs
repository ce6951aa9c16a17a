/*
 * Codes 1 to 4 name take-number machine actions: placing an order, calling the number, pickup and
 * cancelling a pickup.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.TakeNumber
{
    /// <summary>
    /// 取号机操作类型
    /// </summary>
    public enum TakeNumberOperateType
    {
        [Description("下单")]
        OrderDish = 1,

        [Description("叫号")]
        CallNumber = 2,

        [Description("取餐")]
        TakeMeel = 3,

        [Description("取餐撤销")]
        TakeMeelCancel = 4,
    }
}
