using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.TakeNumber
{
    /// <summary>
    /// 呼叫号码类型
    /// </summary>
    public enum CallNumberType
    {
        /// <summary>
        /// 店员手动呼叫
        /// </summary>
        [Description("店员手动叫号")]
        ManualCalling = 1,
        /// <summary>
        /// 厨单扫码呼叫
        /// </summary>
        [Description("厨单扫码叫号")]
        KitchenScan = 2,
    }
}
