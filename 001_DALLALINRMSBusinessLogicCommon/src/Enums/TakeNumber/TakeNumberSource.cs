/*
 * All = 0 is also the default value; Pos = 1 and WctOrder = 2 tell the order sources apart.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.TakeNumber
{
    /// <summary>
    /// 下单来源
    /// </summary>
    public enum TakeNumberSource
    {
        [Description("全部")]
        All = 0,

        [Description("收银POS")]
        Pos = 1,

        [Description("扫码点餐")]
        WctOrder = 2
    }
}
