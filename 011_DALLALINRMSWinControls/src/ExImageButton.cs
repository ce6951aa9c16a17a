/*
 * Owner-drawn button that paints a state-dependent image with centered, wrapped text and an
 * optional count badge. Mouse handlers record a hover, click or none state and invalidate; OnPaint
 * then picks the image and text color from that state, the sticky down state and Enabled. The down
 * state is set by a left press when EnabledDownState and AutoDownState are both on, and is cleared
 * only through the DownState setter. When no image applies, the base button paints itself instead.
 * CreateRoundedRectanglePath builds a rounded outline from up to four corner sizes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.WinControls
{
    public class ExImageButton : Button
    {
        /// <summary>
        /// Pointer state recorded by the mouse handlers and read by OnPaint to choose hover or
        /// click images.
        /// </summary>
        private enum MouseActionType
        {
            None,
            Hover,
            Click
        }
        private Image _backgroundImage;
        private Image pic;
        private MouseActionType mouseactiontype;
        private bool _downState;
        private bool _isDrawBorderWhenDownState;
        private Color _downStateBorderColor;

        [Description("按下状态边框颜色")]
        [Browsable(true)]
        public Color DownStateBorderColor
        {
            get { return _downStateBorderColor; }
            set
            {
                _downStateBorderColor = value;
                this.Invalidate();
            }
        }

        [Description("在按下状态的时候,是否绘制边框")]
        [Browsable(true)]
        public bool IsDrawBorderWhenDownState
        {
            get { return _isDrawBorderWhenDownState; }
            set
            {
                _isDrawBorderWhenDownState = value;
                this.Invalidate();
            }
        }

        public Image BackgroundImage
        {
            get { return _backgroundImage; }
            // Hides the inherited property. A non-null image resizes the button to the image, so
            // images for other states are drawn at their own size from the top-left corner.
            set
            {
                _backgroundImage = value;
                if (value != null)
                {
                    this.Size = _backgroundImage.Size;
                }
                this.Invalidate();
            }
        }
        private int _num;
        public int Num
        {
            get { return _num; }
            // Negative counts are stored as 0, and 0 hides the badge.
            set
            {
                if (value < 0)
                {
                    _num = 0;
                }
                else
                {
                    _num = value;
                }
                this.Invalidate();
            }
        }
        public Image HoverBackgroundImage
        {
            get;
            set;
        }

        public Image ClickBackgroundImage
        {
            get;
            set;
        }
        private Image _disabledBackgroundImage;

        public Image DisabledBackgroundImage
        {
            get { return _disabledBackgroundImage; }
            set { _disabledBackgroundImage = value; this.Invalidate(); }
        }

        public Image DownStateImage
        {
            get;
            set;
        }
        /// <summary>
        /// 重写Enabled属性用于控制是否显示DisableBackgroundImage
        /// </summary>
        public new bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            // Because it is declared new, code holding a plain Control or Button reference sets
            // base.Enabled without this repaint.
            set
            {
                base.Enabled = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// Sticky pressed look; it only affects painting when EnabledDownState is also true.
        /// </summary>
        public bool DownState
        {
            get { return _downState; }
            set
            {
                _downState = value;
                this.Invalidate();
            }
        }
        public bool EnabledDownState
        {
            get;
            set;
        }
        public bool AutoDownState
        {
            get;
            set;
        }
        public Color DisabledForeColor
        {
            get;
            set;
        }

        public int PressEffect
        {
            get;
            set;
        }
        public Color HoverForeColor
        {
            get;
            set;
        }
        public Color ClickForeColor
        {
            get;
            set;
        }
        public Color ClickBackgroundColor
        {
            get;
            set;
        }
        private Color _numColor = Color.White;

        public ExImageButton()
        {
            // HoverForeColor and ClickForeColor copy ForeColor as it is here, so changing
            // ForeColor later does not change them. The transparent back color relies on
            // SupportsTransparentBackColor being set first.
            mouseactiontype = MouseActionType.None;
            this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.Opaque, false);
            this.BackColor = Color.Transparent;
            this.EnabledDownState = false;
            this._downState = false;
            this.DisabledForeColor = Color.Gray;
            this.HoverForeColor = this.ForeColor;
            this.ClickForeColor = this.ForeColor;
            this.PressEffect = 1;
            this.AutoDownState = true;
            this.DoubleBuffered = true;
        }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            // Only the left button changes state; other buttons pass straight to the base handler.
            if (mevent.Button == MouseButtons.Left)
            {
                if (this.EnabledDownState && this.AutoDownState)
                {
                    this._downState = true;
                }
                mouseactiontype = MouseActionType.Click;
                this.Invalidate();
            }

            base.OnMouseDown(mevent);
        }
        /// <summary>
        /// Write-only; toggles whether the button can take focus through the Selectable control
        /// style.
        /// </summary>
        public bool EnabledSelectable
        {
            set
            {
                this.SetStyle(System.Windows.Forms.ControlStyles.Selectable, value);
            }
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            // Release goes back to the hover look rather than none; OnMouseLeave is what resets
            // it.
            mouseactiontype = MouseActionType.Hover;
            this.Invalidate();
            base.OnMouseUp(mevent);
        }
        protected override void OnMouseHover(EventArgs e)
        {
            mouseactiontype = MouseActionType.Hover;
            this.Invalidate();
            base.OnMouseHover(e);
        }
        protected override void OnMouseEnter(EventArgs e)
        {
            mouseactiontype = MouseActionType.Hover;
            this.Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            mouseactiontype = MouseActionType.None;
            this.Invalidate();
            base.OnMouseLeave(e);
        }
        protected override void OnPaint(PaintEventArgs pe)
        {
            // Image precedence, lowest to highest: BackgroundImage; DownStateImage when DownState
            // and EnabledDownState; the hover or click image if one is set for the current mouse
            // state; and, when disabled, DisabledBackgroundImage or else BackgroundImage over all.
            // A pressed toggle under the pointer with a hover image shows that image with
            // HoverForeColor. DownStateImage replaces the base image even when null, which sends
            // painting to base.OnPaint.
            Graphics g = pe.Graphics;
            pic = this.BackgroundImage;
            Color fontColor = this.ForeColor;
            if (this.DownState && this.EnabledDownState)
            {
                pic = this.DownStateImage;
                fontColor = ClickForeColor;
            }

            switch (mouseactiontype)
            {
                case MouseActionType.Hover:
                    if (this.HoverBackgroundImage != null)
                    {
                        pic = this.HoverBackgroundImage;
                        fontColor = this.HoverForeColor;
                    }
                    break;
                case MouseActionType.Click:
                    if (this.ClickBackgroundImage != null)
                    {
                        pic = this.ClickBackgroundImage;
                        fontColor = this.ClickForeColor;
                    }
                    break;
                case MouseActionType.None:
                    break;
            }
            if (!this.Enabled)
            {
                fontColor = this.DisabledForeColor;
                pic = this.DisabledBackgroundImage == null ? this.BackgroundImage : DisabledBackgroundImage;
            }
            g.SmoothingMode = SmoothingMode.AntiAlias;
            if (pic != null)
            {
                g.DrawImage(pic, 0, 0, pic.Width, pic.Height);
                DrawText(g, fontColor);
            }
            else
            {
                // Without an image the base button draws both face and text, so DrawText is
                // skipped.
                base.OnPaint(pe);
            }
            // Drawn after the image and text, so the 5-pixel border sits on top of them.
            if (_isDrawBorderWhenDownState)
            {
                if (DownState && EnabledDownState)
                {
                    using (Pen pen = new Pen(_downStateBorderColor, 5))
                    {
                        g.DrawRectangle(pen, this.ClientRectangle);
                    }
                }
            }
            // Counts above 99 read "99+". The text is measured and placed at the top, 2 pixels
            // from the right edge, so wider counts start further left.
            if (_num > 0)
            {
                string str = _num > 99 ? "99+" : _num.ToString();
                var font = _num > 99 ? new Font("微软雅黑", 8, FontStyle.Bold) : new Font("微软雅黑", 8, FontStyle.Bold);
                var size = pe.Graphics.MeasureString(str, font);
                pe.Graphics.DrawString(str, font, new SolidBrush(_numColor), new PointF(this.Width - size.Width - 2, 0));
            }
        }

        /// <summary>
        /// Breaks text that measures wider than the button into runs of roughly equal character
        /// count. num is how many pieces the width calls for and each run gets Length / num
        /// characters; each earlier insertion shifts later positions by the two characters of
        /// Environment.NewLine on Windows, hence (i - 1) * 2. A 10-character text measuring 250 in
        /// a 100-wide button gives num 3, runs of 3, and breaks at 3 and 8. Runs are cut by count,
        /// not measured width.
        /// </summary>
        private string CutText(Graphics g, string text)
        {
            var str = text;
            var size = g.MeasureString(str, this.Font);
            if (size.Width > this.Width)
            {
                var num = (int)Math.Ceiling(size.Width / this.Width);
                var totalLength = str.Length;
                var name = totalLength / num;
                for (int i = 1; i < num; i++)
                {
                    var newNum = ((i) * name) + ((i - 1) * 2);
                    if (newNum < totalLength)
                    {
                        str = str.Insert(newNum, Environment.NewLine);
                    }
                }
            }
            return str;
        }

        public void DrawText(Graphics g, Color fontColor)
        {
            //换行处理
            var temps = this.Text.Split(Environment.NewLine);
            // Each explicit line becomes one entry; breaks added by CutText stay inside that entry
            // and DrawString renders them, so newText.Count counts explicit lines only.
            var newText = new System.Collections.Generic.List<string>();
            for (int i = 0; i < temps.Length; i++)
            {
                var item = temps[i];
                newText.Add(CutText(g, item));
            }
            var maxRowTextSpace = 5;
            int yOffset;
            var measureText1 = g.MeasureString(newText[0], this.Font);
            // Row pitch is the first line's height minus 5, but the block height here reduces to
            // line height times count. Example: Height 60, line height 20, two lines: (60 - (30 +
            // 10)) / 2 = 10, plus 2 for multiple lines gives 12, and rows start at 12 and 27.
            yOffset = (this.Height - (int)((measureText1.Height - maxRowTextSpace) * (newText.Count) + ((newText.Count) * maxRowTextSpace))) / 2;
            if (newText.Count > 1)
            {
                yOffset += 2;
            }
            for (int i = 0; i < newText.Count; i++)
            {
                var item = newText[i];
                var measureText = g.MeasureString(item, this.Font);
                var xOffset = (this.Width - (int)(measureText.Width)) / 2;
                var offset = yOffset + ((int)measureText1.Height - maxRowTextSpace) * i;
                // Negative offsets from text larger than the button are clamped so drawing starts
                // at the edge.
                if (xOffset < 0)
                {
                    xOffset = 0;
                }
                if (offset < 0)
                {
                    offset = 0;
                }
                g.DrawString(item, this.Font, new SolidBrush(fontColor), new Point(xOffset, offset));
            }
        }

        /// <summary>
        /// Sets all state images at once; only the base and disabled image setters repaint, and a
        /// non-null base image resizes the button.
        /// </summary>
        public void SetBitmap(Image backImage, Image hoverImage, Image clickImage, Image downStateImage, Image disabledBackImage)
        {
            this.BackgroundImage = backImage;
            this.HoverBackgroundImage = hoverImage;
            this.ClickBackgroundImage = clickImage;
            this.DownStateImage = downStateImage;
            this.DisabledBackgroundImage = disabledBackImage;
        }
        /// <summary> 
        /// 创建圆角矩形GraphicsPath 
        /// </summary> 
        /// <param name="rect">矩形</param> 
        /// <param name="cornerRadius">弧度长度</param> 
        /// <returns></returns> 
        public GraphicsPath CreateRoundedRectanglePath(Rectangle rect, params int[] cornerRadius)
        {
            int length = cornerRadius.Length;
            foreach (var radius in cornerRadius)
            {
                if (0 >= radius)
                {
                    throw new ArgumentException("弧度必须大于零");
                }
            }
            // Corners default to 1 when no sizes are given. One value sets all corners; two set
            // the top pair then the bottom pair; three set top-left, top-right and bottom-left,
            // leaving bottom-right at 1; four are read as top-left, top-right, bottom-left,
            // bottom-right. More than four throws, as does any value of zero or less.
            int topLeft = 1;
            int topRight = 1;
            int bottomRight = 1;
            int bottomLeft = 1;
            if (length != 0)
            {
                if (1 == length)
                {
                    int radius = cornerRadius[0];
                    bottomLeft = radius;
                    bottomRight = radius;
                    topRight = radius;
                    topLeft = radius;
                }
                else if (2 == length)
                {
                    topLeft = topRight = cornerRadius[0];
                    bottomRight = bottomLeft = cornerRadius[1];
                }
                else if (3 == length)
                {
                    topLeft = cornerRadius[0];
                    topRight = cornerRadius[1];
                    bottomLeft = cornerRadius[2];
                }
                else if (4 == length)
                {
                    topLeft = cornerRadius[0];
                    topRight = cornerRadius[1];
                    bottomRight = cornerRadius[3];
                    bottomLeft = cornerRadius[2];
                }
                else
                {
                    throw new ArgumentException("只需要四个角度参数就够了");
                }
            }
            // Each value is the width and height of its arc's bounding square, so the visible
            // corner radius is half of it. Arcs go clockwise from the top-left; the path joins
            // them with straight lines and CloseFigure closes the last side.
            GraphicsPath path = new GraphicsPath();
            path.AddArc(rect.X, rect.Y, topLeft, topLeft, 180, 90);
            path.AddArc(rect.X + rect.Width - topRight, rect.Y, topRight, topRight, 270, 90);
            path.AddArc(rect.X + rect.Width - bottomRight, rect.Y + rect.Height - bottomRight, bottomRight, bottomRight, 360, 90);
            path.AddArc(rect.X, rect.Y + rect.Height - bottomLeft, bottomLeft, bottomLeft, 90, 90);
            path.CloseFigure();
            return path;
        }
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.Style &= (~0x02000000); // Turn off WS_CLIPCHILDREN 
                return cp;
            }
        }
    }
}
