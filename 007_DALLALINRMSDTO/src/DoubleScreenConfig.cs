using System;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Customer-facing second screen settings. Interval defaults of 5 apply only when the stored
    /// value omits them.
    /// </summary>
    [Serializable]
    public class DoubleScreenConfig
    {
        /// <summary>
        /// 是否启用双屏
        /// </summary>
        public bool EnabledDoubleScreen { get; set; }

        /// <summary>
        /// 轮播显示: 1: 菜品图片 2 自定义图片
        /// </summary>
        public int ShowDataType { get; set; } = 1;

        /// <summary>
        /// 菜品轮播时间
        /// </summary>
        public int DishPicInterval { get; set; } = 5;

        /// <summary>
        /// 自定义图片轮播时间
        /// </summary>
        public int CustomPicInterval { get; set; } = 5;

        /// <summary>
        /// 是否启动全屏
        /// </summary>
        public bool EnablFullScreen { get; set; }

        /// <summary>
        /// 自定义图片路径
        /// </summary>
        public string CustomPicDir { get; set; }

        /// <summary>
        /// 自定义视频
        /// 0不启用 1启用
        /// </summary>
        public bool AllowsPlayVideo { get; set; }

        /// <summary>
        /// 视频轮播时长
        /// </summary>
        public int VideoInterval { get; set; } = 5;

        /// <summary>
        /// 视频路径
        /// </summary>
        public string VideoPath { get; set; } = "";

        /// <summary>
        /// 广告语
        /// </summary>
        public string AdMessage { get; set; } = "";

        /// <summary>
        /// 广告logo
        /// </summary>
        public string AdLogo { get; set; } = "";

    }
}
