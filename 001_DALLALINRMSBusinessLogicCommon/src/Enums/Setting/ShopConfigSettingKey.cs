using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Setting
{
    /// <summary>
    /// 门店配置key
    /// </summary>
    public enum ShopConfigSettingKey
    {
        /// <summary>
        /// pos配置
        /// </summary>
        [Description("POS配置")]
        PosConfig = 1,

        /// <summary>
        /// 微餐厅配置
        /// </summary>
        [Description("微餐厅配置")]
        WctConfig = 2,

        /// <summary>
        /// kds配置
        /// </summary>
        [Description("KDS配置")]
        KdsConfig = 3,

        /// <summary>
        /// 电子菜谱配置
        /// </summary>
        [Description("电子菜谱配置")]
        EmenuConfig = 4,

        /// <summary>
        /// 预订配置
        /// </summary>
        [Description("预订配置")]
        BookingConfig = 5,

        /// <summary>
        /// 排号配置
        /// </summary>
        [Description("排号配置")]
        BnConfig = 6,

        /// <summary>
        /// 菜品显示配置
        /// </summary>
        [Description("菜品展示配置")]
        DishShowConfig = 7,
        /// <summary>
        /// 会员业务配置
        /// </summary>
        [Description("会员-业务配置")]
        MemberBusinessConfig = 8,
    }
    /// <summary>
    /// 设置key产生源头
    /// </summary>
    public enum ShopConfigSettingSource
    {
        /// <summary>
        /// 集团创建
        /// </summary>
        [Description("集团创建")]
        Center = 10,

        /// <summary>
        /// 集团下发
        /// </summary>
        [Description("集团下发")]
        CenterDistribute = 11,

        /// <summary>
        /// 品牌创建
        /// </summary>
        [Description("品牌创建")]
        Brand = 20,

        /// <summary>
        /// 品牌下发
        /// </summary>
        [Description("品牌下发")]
        BrandDistribute = 21,
        /// <summary>
        /// 门店创建
        /// </summary>
        [Description("门店创建")]
        Shop = 30,
    }
}
