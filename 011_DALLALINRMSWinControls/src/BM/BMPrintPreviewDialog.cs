/*
 * Wraps a BMPrintPreviewControl in a form whose toolbar steps through preview rows and prints.
 * Each move shifts StartPage by one row of Columns sheets and then calls StartPageChanged to
 * update the page label and the buttons. Printing hands the control's rendered preview pages to
 * the BMDataPrint given to the constructor, and then starts the document's print.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls.BM
{
    /// <summary>
    /// 表格打印预览窗体：翻页查看预览页，打印时把预览图片送到打印机
    /// </summary>
    public class BMPrintPreviewDialog : Form
    {
        private readonly BMDataPrint _dataPrint;
        private readonly ToolStrip _toolStrip = new ToolStrip();
        private readonly ToolStripButton _btnPrint = new ToolStripButton("打印");
        private readonly ToolStripButton _btnPrev = new ToolStripButton("上一页");
        private readonly ToolStripButton _btnNext = new ToolStripButton("下一页");
        private readonly ToolStripLabel _lblPage = new ToolStripLabel();

        /// <summary>
        /// 预览控件
        /// </summary>
        public BMPrintPreviewControl previewControl;

        /// <summary>
        /// 预览的打印文档
        /// </summary>
        public PrintDocument Document
        {
            get { return previewControl.Document; }
            set { previewControl.Document = value; }
        }

        public BMPrintPreviewDialog(BMDataPrint dataPrint)
        {
            _dataPrint = dataPrint;
            previewControl = new BMPrintPreviewControl { Dock = DockStyle.Fill };
            _toolStrip.Items.AddRange(new ToolStripItem[] { _btnPrint, new ToolStripSeparator(), _btnPrev, _lblPage, _btnNext });
            _btnPrint.Click += btnPrint_Click;
            _btnPrev.Click += (sender, e) => MovePage(-1);
            _btnNext.Click += (sender, e) => MovePage(1);

            this.Text = "打印预览";
            this.Size = new Size(900, 700);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ShowInTaskbar = false;
            // The fill control is added before the tool strip. Docking lays out the later-added
            // strip first, so the strip takes the top edge and the preview fills the rest.
            this.Controls.Add(previewControl);
            this.Controls.Add(_toolStrip);
        }

        /// <summary>
        /// 预览起始页改变后刷新页码和翻页按钮
        /// </summary>
        public void StartPageChanged()
        {
            // One preview row shows Columns sheets, so the page shown is the row number.
            int columns = Math.Max(1, previewControl.Columns);
            // Example: 5 sheets in 2 columns give 3 rows. With StartPage 4 the row is 4 / 2 + 1 =
            // 3, so the label reads 3/3, Previous is enabled and Next is disabled. With no sheets
            // the label reads 0/0 and both buttons are off.
            int pageCount = (int)Math.Ceiling(previewControl.TotalPage / (decimal)columns);
            int page = previewControl.StartPage / columns + 1;
            _lblPage.Text = string.Format("{0}/{1}", pageCount == 0 ? 0 : page, pageCount);
            _btnPrev.Enabled = page > 1;
            _btnNext.Enabled = page < pageCount;
        }

        private void MovePage(int step)
        {
            // A move that would land before the first sheet or past the last one is ignored, and
            // the label stays as it was.
            int start = previewControl.StartPage + step * Math.Max(1, previewControl.Columns);
            if (start >= 0 && start < previewControl.TotalPage)
            {
                previewControl.StartPage = start;
                StartPageChanged();
            }
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            PreviewPageInfo[] pages = previewControl.GetPreviewPages();
            if (Document == null || pages == null || pages.Length == 0)
            {
                return;
            }

            // The printer gets the preview images of every page, not a new drawing pass.
            _dataPrint.PreviewPages = pages;
            // Pages are numbered from 1, so three preview pages give the list 1, 2, 3; all three
            // values are set before Print is called.
            _dataPrint.PrintPages = Enumerable.Range(1, pages.Length).ToList();
            _dataPrint.StartPrint = true;
            Document.Print();
        }
    }
}
