using MessagePack;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Booking;
using System.Text.Json.Serialization;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig
{
    /// <summary>
    /// 品牌后台-总部管控 设置
    /// </summary>
    public class CenterSystemConfigVModel
    {
        /// <summary>
        /// 模板管理与下发
        /// </summary>
        public int TemplateManagementAndDistribution { get; set; } = 0;

        /// <summary>
        /// 菜品属性自定义下发
        /// </summary>
        public int CustomizeDistributionProperties { get; set; } = 0;

        /// <summary>
        /// 菜品销售渠道模板管理与下发
        /// </summary>
        public int CustomizeSalesChannelDistribution { get; set; } = 0;

        /// <summary>
        /// 套餐独立销售模板管理与下发
        /// </summary>
        public int CustomizePackageOnlyDistribution { get; set; } = 0;

        /// <summary>
        /// 自定义加价模板管理与下发
        /// </summary>
        public int CustomizeAddOnPriceDistribution { get; set; } = 0;

        /// <summary>
        /// 允许多图创建
        /// </summary>
        public int DishMultipleImages { get; set; } = 0;

        /// <summary>
        /// 允许在菜品详情标注原材料/味道/功效/提醒
        /// </summary>
        public int DishDetails { get; set; } = 0;

        /// <summary>
        /// 允许设置套餐内可选项购买上限
        /// </summary>
        public int SetPackageSubItemPurchaseLimits { get; set; } = 0;

        /// <summary>
        /// 允许门店调整做法加价金额
        /// </summary>
        public int ModifyCookingMethodPrice { get; set; } = 0;
    }
}
