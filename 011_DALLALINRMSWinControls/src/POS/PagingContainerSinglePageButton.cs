/*
 * An image button that overlays a page-number string on its bottom-right corner, inset from the
 * edges by configurable offsets. Setting the text or the offsets invalidates the control, so the
 * next paint picks up the change. Painting draws the normal button first and then draws the text
 * on top of it in a smaller font.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls.POS
{
    /// <summary>
    /// 分页容器的单个翻页按钮，右下角显示页码
    /// </summary>
    public class PagingContainerSinglePageButton : ExImageButton
    {
        /// <summary>
        /// Starts empty, so the button paints as a plain image button until a page number is
        /// assigned.
        /// </summary>
        private string _pageNumText = string.Empty;
        /// <summary>
        /// With no offsets set, the text is aligned right against the bottom-right corner of the
        /// whole control.
        /// </summary>
        private Padding _offset = Padding.Empty;

        /// <summary>
        /// 页码文本，如 "2/5"
        /// </summary>
        public string PageNumText
        {
            get { return _pageNumText; }
            set
            {
                _pageNumText = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// 设置页码文本到按钮边缘的距离
        /// </summary>
        public void SetOffset(int left, int top, int right, int bottom)
        {
            _offset = new Padding(left, top, right, bottom);
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            // Null or empty text leaves the base button's drawing unchanged.
            if (string.IsNullOrEmpty(_pageNumText))
            {
                return;
            }

            // The page number sits in the bottom right corner of the area left inside the offsets.
            Rectangle area = new Rectangle(_offset.Left, _offset.Top,
                this.Width - _offset.Horizontal, this.Height - _offset.Vertical);
            // The number uses 70% of the control's font size; for example, a 10pt font gives 7pt
            // text. A disabled button draws it in DisabledForeColor. The font, brush and format
            // are created for each paint and disposed afterwards.
            using (Font font = new Font(this.Font.FontFamily, this.Font.Size * 0.7f))
            using (SolidBrush brush = new SolidBrush(this.Enabled ? this.ForeColor : this.DisabledForeColor))
            using (StringFormat format = new StringFormat { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Far })
            {
                pe.Graphics.DrawString(_pageNumText, font, brush, area, format);
            }
        }
    }
}
