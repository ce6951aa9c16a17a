/*
 * Names the two fee kinds on a takeout order, each with a Chinese Description.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdTakeout
{
    /// <summary>
    /// 外卖订单费用类型
    /// </summary>
    public enum ThirdTakeoutOrderFeeType
    {
        [Description("配送费")]
        DeliveryFee = 1,

        [Description("餐盒费")]
        PackagingFee = 2
    }
}
