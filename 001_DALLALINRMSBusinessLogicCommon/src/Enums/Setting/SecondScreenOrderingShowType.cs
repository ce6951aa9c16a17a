using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Setting
{
    /// <summary>
    /// 第二屏点餐时展示
    /// </summary>
    public enum SecondScreenOrderingShowType
    {
        /// <summary>
        /// 点餐内容
        /// </summary>
        [Description("点餐内容")]
        OrderingContent = 1,
        /// <summary>
        /// 与[未点餐时展示]的设置相同
        /// </summary>
        [Description("与[未点餐时展示]的设置相同")]
        CarouselImage = 2,
        /// <summary>
        /// 点餐内容+轮播广告图
        /// </summary>
        [Description("点餐内容+轮播广告图")]
        OrderingContent_CarouselImage = 3,
        /// <summary>
        /// 点餐内容+所点菜品图片
        /// </summary>
        [Description("点餐内容+所点菜品图片")]
        OrderingContent_DishImage = 4,

    }
}
