using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 台单来源类型
    /// </summary>
    public enum OrderSourceType
    {
        /// <summary>
        /// 顾客到店、没有预订
        /// </summary>
        [EnumDescription("到店")]
        None = 0,

        /// <summary>
        /// 网站订餐系统
        /// </summary>
        [EnumDescription("预订")]
        WebSite = 2,

        /// <summary>
        /// 美团外卖
        /// </summary>
        [EnumDescription("美团外卖")]
        MTTakeout = 4,

        /// <summary>
        /// 饿了么 外卖
        /// </summary>
        [EnumDescription("饿了么外卖")]
        ELETakeout = 5,

        /// <summary>
        /// 扫码点单
        /// </summary>
        [EnumDescription("扫码点单")]
        ScanOrderDish = 6,

        /// <summary>
        /// 微外卖
        /// </summary>
        [EnumDescription("微外卖")]
        WxTakeout = 7,

        /// <summary>
        /// 聚微量外卖
        /// </summary>
        [EnumDescription("聚微量外卖")]
        WeMallTakeout = 8,

        /// <summary>
        /// 抖音外卖
        /// </summary>
        [EnumDescription("抖音外卖")]
        DyTakeout = 9,
        /// <summary>
        /// 京东外卖
        /// </summary>
        [EnumDescription("京东外卖")]
        JdTakeout = 10,

        /// <summary>
        /// 餐道平台外卖
        /// </summary>
        [EnumDescription("餐道")]
        CanDaoOtherTakeout = 20,
    }
}
