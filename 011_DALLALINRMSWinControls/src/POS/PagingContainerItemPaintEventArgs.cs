/*
 * Paint arguments for one item of a paging container: the graphics and clip rectangle of a
 * PaintEventArgs, plus the item control and whether the item is selected or pressed.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls.POS
{
    /// <summary>
    /// 分页容器绘制项事件参数
    /// </summary>
    public class PagingContainerItemPaintEventArgs : PaintEventArgs
    {
        /// <summary>
        /// 绘制的项控件
        /// </summary>
        public Control ItemControl { get; private set; }

        /// <summary>
        /// 项是否为选中状态
        /// </summary>
        public bool IsSelected { get; private set; }

        /// <summary>
        /// 翻页按钮或扩展按钮是否处于按下状态
        /// </summary>
        public bool IsPressed { get; private set; }

        /// <summary>
        /// Shorthand for the five-argument constructor with isPressed set to false.
        /// </summary>
        public PagingContainerItemPaintEventArgs(Graphics graphics, Rectangle clipRect, Control itemControl, bool isSelected)
            : this(graphics, clipRect, itemControl, isSelected, false)
        {
        }

        public PagingContainerItemPaintEventArgs(Graphics graphics, Rectangle clipRect, Control itemControl, bool isSelected, bool isPressed)
            : base(graphics, clipRect)
        {
            this.ItemControl = itemControl;
            this.IsSelected = isSelected;
            this.IsPressed = isPressed;
        }
    }
}
