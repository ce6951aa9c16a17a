/*
 * Describes a grid as a header style, a row style and a grid-line color on top of the
 * body-or-dialog style.
 */
using System.Drawing;

namespace DALLALIN.RMS.Skins.ControlStyles
{
    /// <summary>
    /// 表格样式
    /// </summary>
    public class GridStyle : DefaultBodyOrDialogControlStyle
    {

        #region [ Properties ]

        /// <summary>
        /// 标头
        /// </summary>
        public ControlStyle Header { set; get; }

        /// <summary>
        /// 行
        /// </summary>
        public SelectedControlStyle Row { set; get; }

        /// <summary>
        /// Grid线条颜色
        /// </summary>
        public Color GridColor { set; get; }

        #endregion
        /// <summary>
        /// Creates blank Header and Row styles so their colors can be set directly. GridColor stays
        /// Color.Empty until assigned.
        /// </summary>
        public GridStyle()
            : base()
        {
            this.Header = new ControlStyle();
            this.Row = new SelectedControlStyle();
        }

    }
}
