using DALLALIN.RMS.Infrastructure;
using System.Drawing;

namespace DALLALIN.RMS.Skins.ControlStyles
{
    /// <summary>
    /// Button样式
    /// </summary>
    public class ButtonStyle : SelectedControlStyle
    {
        #region [ Properties ]

        /// <summary>
        /// 区域样式
        /// </summary>
        public ButtonRegionType RegionType { get; set; }

        /// <summary>
        /// 是否选显示底部线条
        /// </summary>
        public bool ShowBottomLine { get; set; }

        /// <summary>
        /// 底部线条背景
        /// </summary>
        public Image BottomLineImg { get; set; }

        /// <summary>
        /// 按钮背景
        /// </summary>
        public Image Img { get; set; }

        /// <summary>
        /// 图片边框的宽度
        /// </summary>
        public float DrawBorderWidth { get; internal set; }
        #endregion
    }
}
