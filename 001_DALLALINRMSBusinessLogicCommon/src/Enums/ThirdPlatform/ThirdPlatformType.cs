using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform
{
    /// <summary>
    /// 第三方平台类型
    /// </summary>
    public enum ThirdPlatformType
    {
        /// <summary>
        /// 0 means no platform and has no label. Codes 1 to 4 are group-buying platforms and codes
        /// 11 to 14 are delivery platforms, so new platforms should go in the matching range.
        /// </summary>
        None = 0,
        /// <summary>
        /// 美团团购
        /// </summary>
        [Description("美团团购")]
        MeiTuanGroupBuy = 1,

        /// <summary>
        /// 抖音团购
        /// </summary>
        [Description("抖音团购")]
        DouYinGroupBuy = 2,

        /// <summary>
        /// 淘宝闪购团购
        /// </summary>
        [Description("淘宝闪购团购")]
        TaobaoGroupBuy = 3,

        /// <summary>
        /// 京东团购
        /// </summary>
        [Description("京东团购")]
        JingDongGroupBuy = 4,

        /// <summary>
        /// 美团外卖
        /// </summary>
        [Description("美团外卖")]
        MeiTuanTakeout = 11,

        /// <summary>
        /// 淘宝闪购外卖
        /// </summary>
        [Description("淘宝闪购外卖")]
        TaoBaoTakeout = 12,

        /// <summary>
        /// 京东外卖
        /// </summary>
        [Description("京东外卖")]
        JingDongTakeout = 13,

        /// <summary>
        /// 抖音外卖
        /// </summary>
        [Description("抖音外卖")]
        DouYinTakeout = 14,
    }
}
