using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Definitions;
using System.Drawing;

namespace DALLALIN.RMS.Skins.ControlStyles
{
    /// <summary>
    /// 后台左边树形菜单项样式
    /// </summary>
    public class BMLeftMenuItemStyle : SelectedControlStyle
    {
        #region [ Properties ]

        /// <summary>
        /// 是否显示底边框
        /// </summary>
        public bool ShowBottomBorderLine { get; set; }

        /// <summary>
        /// 展开状态下显示的图标
        /// </summary>
        public Image ExpandImg { get; set; }

        /// <summary>
        /// 收缩状态下显示的图标
        /// </summary>
        public Image ShrinkImg { get; set; }

        /// <summary>
        /// Hover背景色
        /// </summary>
        public Color HoverBackColor { get; set; }

        /// <summary>
        /// Hover前景色
        /// </summary>
        public Color HoverForeColor { get; set; }
        #endregion
    }
}
