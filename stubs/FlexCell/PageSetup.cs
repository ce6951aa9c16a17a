// Replacement for FlexCell's PageSetup and ReportTitle: how the grid prints.
using System.Drawing;
using System.Windows.Forms;

namespace FlexCell
{
    public class PageSetup
    {
        /// <summary>
        /// Whether the fixed columns print.
        /// </summary>
        public bool PrintFixedColumn { get; set; } = true;

        /// <summary>
        /// Whether the fixed (header) rows print at the top of every page.
        /// </summary>
        public bool PrintFixedRow { get; set; } = true;

        public bool PrintGridLines { get; set; } = true;

        /// <summary>
        /// Prints without cell colours, all text black.
        /// </summary>
        public bool BlackAndWhite { get; set; }

        public bool CenterHorizontally { get; set; }

        /// <summary>
        /// Margins in centimetres.
        /// </summary>
        public float TopMargin { get; set; } = 1f;

        public float BottomMargin { get; set; } = 1f;

        public float LeftMargin { get; set; } = 1f;

        public float RightMargin { get; set; } = 1f;
    }

    /// <summary>
    /// A line of text printed above the grid.
    /// </summary>
    public class ReportTitle
    {
        public ReportTitle()
        {
        }

        public ReportTitle(string text, Font font, HorizontalAlignment align, Color color, bool printOnAllPages, int height)
        {
            Text = text;
            Font = font;
            Align = align;
            Color = color;
            PrintOnAllPages = printOnAllPages;
            Height = height;
        }

        public string Text { get; set; }

        public Font Font { get; set; }

        public HorizontalAlignment Align { get; set; }

        public AlignToEnum AlignTo { get; set; }

        public Color Color { get; set; } = Color.Black;

        public bool PrintOnAllPages { get; set; } = true;

        /// <summary>
        /// Least height of the title line, in pixels.
        /// </summary>
        public int Height { get; set; }
    }
}
