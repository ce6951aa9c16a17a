using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Setting
{
    /// <summary>
    /// 第二屏设置-未点餐时展示
    /// </summary>
    public enum SecondScreenWithoutOrderShowType
    {
        /// <summary>
        /// 轮播广告图
        /// </summary>
        [Description("轮播广告图")]
        CarouselImage = 1,
        /// <summary>
        /// 电子菜单
        /// </summary>
        [Description("电子菜单")]
        EMenu = 2,
    }
}
