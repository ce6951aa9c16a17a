using System.Drawing;
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls.POS
{
    /// <summary>
    /// 分页容器内容项样式
    /// </summary>
    public class PagingContainerItemStyle
    {
        /// <summary>
        /// 默认背景图片
        /// </summary>
        public Image BackgroundImg { get; set; }

        /// <summary>
        /// 鼠标移动上去背景图片
        /// </summary>
        public Image HoverBackgroundImage { get; set; }

        /// <summary>
        /// 点击背景图片
        /// </summary>
        public Image ClickBackgroundImage { get; set; }

        /// <summary>
        /// 禁用状态背景图片
        /// </summary>
        public Image DisabledBackgroundImage { get; set; }

        /// <summary>
        /// 按下状态背景图片
        /// </summary>
        public Image DownStateImage { get; set; }

        /// <summary>
        /// 鼠标移上去的前景色
        /// </summary>
        public Color HoverForeColor { get; set; }

        /// <summary>
        /// 内容项默认前景色
        /// </summary>
        public Color ItemForeColor { get; set; }

        /// <summary>
        /// 鼠标按下去的前景色
        /// </summary>
        public Color ClickForeColor { get; set; }

        /// <summary>
        /// 鼠标按下去的背景色
        /// </summary>
        public Color ClickBackColor { get; set; }

        /// <summary>
        /// 禁用状态前景色
        /// </summary>
        public Color DisabledForeColor { get; set; }

        /// <summary>
        /// 项背景色
        /// </summary>
        public Color BackgroundColor { get; set; }

        /// <summary>
        /// 选中状态时是否绘制边框
        /// </summary>
        public bool IsDrawBorderWhenDownState { get; set; }

        /// <summary>
        /// 选中状态边框颜色
        /// </summary>
        public Color DownStateBorderColor { get; set; }

        /// <summary>
        /// 内容项间距
        /// </summary>
        public Padding Margin { get; set; }

        public PagingContainerItemStyle()
        {
            ItemForeColor = Color.Black;
            HoverForeColor = Color.White;
            ClickForeColor = Color.White;
            DisabledForeColor = Color.Gray;
            BackgroundColor = Color.White;
            ClickBackColor = Color.Gray;
            DownStateBorderColor = Color.Orange;
        }
    }
}
