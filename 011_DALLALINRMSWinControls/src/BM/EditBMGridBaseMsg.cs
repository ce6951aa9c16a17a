using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace DALLALIN.RMS.WinControls.BM
{
    public class EditBMGridBaseMsg : BaseMsg
    {
        #region 混合窗体专用处理
        /// <summary>
        /// Box edges: the top is at 50 plus a 2 px offset, the sides are 24 px in from left and
        /// right, and the bottom is 45 px above the lower edge.
        /// </summary>
        private const int LINEPOSITIONY = 50;
        private const int BODY_LEFT_MARGIN = 24;
        private const int BODY_RIGHT_MARGIN = 24;
        private const int BODY_TOP_MARGIN = 20;
        private const int BODY_BOTTOM_MARGIN = 45;
        private const int QUERY_LINE_HEIGHT = 10;
        private bool IsDesignMode()
        {
            if ((this.GetService(typeof(System.ComponentModel.Design.IDesignerHost)) != null) ||
                (System.ComponentModel.LicenseManager.UsageMode == LicenseUsageMode.Designtime))
            {
                return true;
            }

            return false;
        }
        #endregion
        public EditBMGridBaseMsg()
        {
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // Base painting comes first, so the guides are drawn on top of it.
            base.OnPaint(e);

            #region 混合窗体专用处理
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.HighQuality;
            int vScrollValue = this.VerticalScroll.Value;
            // Design mode means a designer host service exists or the license manager reports
            // design time.
            if (IsDesignMode())
            {
                // Both RMS branches draw the same guides. Any other RMSType draws none.
                if (BMGlobalConfig.RMSType == Infrastructure.RMSType.RMS)
                {
                    Pen grayPen = new Pen(Color.FromArgb(90, 180, 180));
                    Pen redPen = new Pen(Color.FromArgb(214, 180, 180));

                    #region 左侧边框虚线
                    Pen bluePen = new Pen(Color.Red);
                    int offset = 2;//四方形非居中，因此需微调差2px
                    Point p1 = new Point(BODY_LEFT_MARGIN,
                        LINEPOSITIONY - vScrollValue + offset);
                    Point p1p = new Point(this.Width - BODY_RIGHT_MARGIN,
                        LINEPOSITIONY - vScrollValue + offset);
                    g.DrawLine(bluePen, p1, p1p);

                    Point p2 = new Point(BODY_LEFT_MARGIN, this.Height - BODY_BOTTOM_MARGIN);
                    g.DrawLine(bluePen, p1, p2);
                    #endregion

                    #region 下侧边框虚线
                    p1 = new Point(BODY_LEFT_MARGIN, this.Height - BODY_BOTTOM_MARGIN);
                    p2 = new Point(this.Width - BODY_RIGHT_MARGIN, this.Height - BODY_BOTTOM_MARGIN);
                    g.DrawLine(bluePen, p1, p2);
                    #endregion

                    #region 右侧边框虚线
                    p1 = new Point(this.Width - BODY_RIGHT_MARGIN,
                        LINEPOSITIONY - vScrollValue + offset);
                    p2 = new Point(this.Width - BODY_RIGHT_MARGIN, this.Height - BODY_BOTTOM_MARGIN);
                    g.DrawLine(bluePen, p1, p2);
                    #endregion

                    #region 规则虚线
                    // Example: height 400 and scroll 0 give yInit 52 and a bottom edge at 355.
                    // Lines are drawn from y 62 to y 352 (i from 1 to 30), red at i = 5, 10 and so
                    // on up to 30, and at i = 31, y 362 ends painting.
                    int yInitValue = LINEPOSITIONY - vScrollValue + offset;
                    p1 = new Point(BODY_LEFT_MARGIN, yInitValue);
                    p2 = new Point(this.Width - BODY_RIGHT_MARGIN, yInitValue);
                    // 500 is only an upper bound; for normal heights the bottom-edge check ends
                    // the loop much sooner.
                    for (int i = 1; i < 500; i++)
                    {//用500作为线的数量，根据控件的实际需要而定，但500也足够了
                        int y = yInitValue + i * QUERY_LINE_HEIGHT;
                        p1.Y = y;
                        p2.Y = y;
                        // Stops at the box's bottom edge. The return leaves OnPaint, and nothing
                        // else in OnPaint comes after the guides.
                        if (y >= this.Height - BODY_BOTTOM_MARGIN)
                        {
                            return;
                        }
                        if (i % 5 == 0)
                        {
                            g.DrawLine(redPen, p1, p2);
                            continue;
                        }
                        g.DrawLine(grayPen, p1, p2);
                    }
                    #endregion
                    return;
                }
                //添加PC下用于定位控件的虚线
                else if (BMGlobalConfig.RMSType == Infrastructure.RMSType.RMS)
                {
                    Pen grayPen = new Pen(Color.FromArgb(90, 180, 180));
                    Pen redPen = new Pen(Color.FromArgb(214, 180, 180));

                    #region 左侧边框虚线
                    Pen bluePen = new Pen(Color.Red);
                    int offset = 2;//四方形非居中，因此需微调差2px
                    Point p1 = new Point(BODY_LEFT_MARGIN,
                        LINEPOSITIONY - vScrollValue + offset);
                    Point p1p = new Point(this.Width - BODY_RIGHT_MARGIN,
                        LINEPOSITIONY - vScrollValue + offset);
                    g.DrawLine(bluePen, p1, p1p);

                    Point p2 = new Point(BODY_LEFT_MARGIN, this.Height - BODY_BOTTOM_MARGIN);
                    g.DrawLine(bluePen, p1, p2);
                    #endregion

                    #region 下侧边框虚线
                    p1 = new Point(BODY_LEFT_MARGIN, this.Height - BODY_BOTTOM_MARGIN);
                    p2 = new Point(this.Width - BODY_RIGHT_MARGIN, this.Height - BODY_BOTTOM_MARGIN);
                    g.DrawLine(bluePen, p1, p2);
                    #endregion

                    #region 右侧边框虚线
                    p1 = new Point(this.Width - BODY_RIGHT_MARGIN,
                        LINEPOSITIONY - vScrollValue + offset);
                    p2 = new Point(this.Width - BODY_RIGHT_MARGIN, this.Height - BODY_BOTTOM_MARGIN);
                    g.DrawLine(bluePen, p1, p2);
                    #endregion

                    #region 规则虚线
                    int yInitValue = LINEPOSITIONY - vScrollValue + offset;
                    p1 = new Point(BODY_LEFT_MARGIN, yInitValue);
                    p2 = new Point(this.Width - BODY_RIGHT_MARGIN, yInitValue);
                    for (int i = 1; i < 500; i++)
                    {//用500作为线的数量，根据控件的实际需要而定，但500也足够了
                        int y = yInitValue + i * QUERY_LINE_HEIGHT;
                        p1.Y = y;
                        p2.Y = y;
                        if (y >= this.Height - BODY_BOTTOM_MARGIN)
                        {
                            return;
                        }
                        if (i % 5 == 0)
                        {
                            g.DrawLine(redPen, p1, p2);
                            continue;
                        }
                        g.DrawLine(grayPen, p1, p2);
                    }
                    #endregion
                    return;
                }
            }
            #endregion
        }
    }
}
