/*
 * Owner-drawn Button that paints its own gradient background, border, text, a frame for the
 * pressed (down) state and an optional bottom-line image. Colors come from the button's own arrays
 * and properties unless RegionType is not None and ApplicationStyle.Current has a ButtonStyle for
 * that region. In that case ApplyStyle copies the style into those properties on every layout, and
 * the Get* helpers read the style directly at paint time. The mouse overrides only set
 * mouseactiontype (None, Hover, Click) and invalidate. OnPaint turns that state, DownState and
 * Enabled into colors, then calls DrawText, which either wraps and centers the text or aligns it
 * by TextAlign.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using DALLALIN.RMS.Infrastructure;
using System.ComponentModel;
using DALLALIN.RMS.Skins.ControlStyles;
using DALLALIN.RMS.Skins;

namespace DALLALIN.RMS.WinControls
{
    public class ExButton : Button
    {
        /// <summary>
        /// Captions for which ApplyStyle keeps the button's current font instead of the style font.
        /// </summary>
        readonly string[] SELFCHARFORFONT = new string[] { "+", "-" };
        private ButtonRegionType _regionType;
        private ButtonStyle _style;
        private Color _borderColor;
        private bool _downState;
        private bool _isDrawBorderWhenDownState;
        /// <summary>
        /// Pen width of the down-state frame drawn at the end of OnPaint.
        /// </summary>
        private float _drawBorderWidth = 5.0f;
        private Color _downStateBorderColor;

        [Description("按下状态边框颜色"), Browsable(true)]
        public Color DownStateBorderColor
        {
            get { return _downStateBorderColor; }
            set { _downStateBorderColor = value; Invalidate(); }
        }

        [Description("在按下状态的时候,是否绘制边框"), Browsable(true)]
        public bool IsDrawBorderWhenDownState
        {
            set { _isDrawBorderWhenDownState = value; Invalidate(); }
            get { return _isDrawBorderWhenDownState; }
        }

        [Description("在按下状态的时候,绘制边框的宽"), Browsable(true)]
        public float DrawBorderWidth
        {
            set { _drawBorderWidth = value; Invalidate(); }
            get { return _drawBorderWidth; }
        }

        [Description("当前是否是按下状态"), Browsable(true)]
        public bool DownState
        {
            get { return _downState; }
            set { _downState = value; Invalidate(); }
        }

        /// <summary>
        /// DownState changes painting only while this is true; OnPaint and DrawText both test the
        /// pair.
        /// </summary>
        public bool EnabledDownState { get; set; }

        /// <summary>
        /// With EnabledDownState also set, a left press turns the down state on in OnMouseDown;
        /// only the DownState setter turns it off again.
        /// </summary>
        public bool AutoDownState { get; set; }

        public ButtonRegionType RegionType
        {
            get
            {
                return _regionType;
            }
            set
            {
                _regionType = value;
                // FirstOrDefault yields null when no style matches. ApplyStyle then changes
                // nothing and all paint helpers fall back to the button's own colors.
                _style = ApplicationStyle.Current.ButtonStyles.FirstOrDefault(t => t.RegionType == _regionType);
                ApplyStyle();
            }
        }

        /// <summary>
        /// Runs from the RegionType setter and from every OnLayout, so a matching style overrides
        /// colors set by hand each time layout runs. Arc is forced to 0, which selects the
        /// straight-line border path in OnPaint. Each color array gets the same color twice, so the
        /// gradient fill comes out flat.
        /// </summary>
        private void ApplyStyle()
        {
            if (_regionType != ButtonRegionType.None && _style != null)
            {
                Arc = 0;
                BackColor = _style.BackColor;
                BorderColor = _style.BorderColor;
                ForeColor = _style.ForeColor;
                ClickForeColor = _style.SelectedForeColor;
                HoverForeColor = _style.HoverForeColor;
                // Writes the field rather than the DisabledBackColor property, so this line
                // triggers no Invalidate.
                disabledBackColor = new Color[] { _style.DisabledBackColor, _style.DisabledBackColor };
                DisabledForeColor = _style.DisabledForeColor;
                MyBackColor = new Color[] { _style.BackColor, _style.BackColor };
                MyHoverBackColor = new Color[]
                {
                   _style.HoverBackColor, _style.HoverBackColor
                };
                MyClickBackColor = new Color[]
                {
                    _style.SelectedBackColor,_style.SelectedBackColor
                };
                if (!SELFCHARFORFONT.Contains(this.Text))
                {
                    this.Font = _style.Font;
                }
                IsDrawBorderWhenDownState = _style.DrawBorderWhenSeleced;
                DownStateBorderColor = _style.BorderColorWhenSeleced;
                DrawBorderWidth = _style.DrawBorderWidth;
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            // The style is copied before base layout, so layout and the next paint already see it.
            ApplyStyle();
            base.OnLayout(levent);
        }

        /// <summary>
        /// Corner size in pixels for the rounded path; 0 or less draws the sides with
        /// DrawBorderStyle instead. The constructor sets 9.
        /// </summary>
        public int Arc { get; set; }

        /// <summary>
        /// Offset added to the text position. In line-by-line drawing only Y is used.
        /// </summary>
        public Point TextStartPoint { get; set; }

        /// <summary>
        /// When true, wrapped text is drawn one line at a time, each line centered on its own
        /// width.
        /// </summary>
        public bool EnabledLineDraw { get; set; }

        /// <summary>
        /// Order is top, right, bottom, left. The getter builds a new array, so changing its items
        /// leaves the border as it was. The setter changes only the sides the array reaches:
        /// {false, false} turns off top and right and keeps bottom and left.
        /// </summary>
        public bool[] Border
        {
            get
            {
                return new bool[] {
                    _border.Top, _border.Right, _border.Bottom, _border.Left
                };
            }
            set
            {
                if (value.Length > 0)
                {
                    _border.Top = value[0];
                }
                if (value.Length > 1)
                {
                    _border.Right = value[1];
                }
                if (value.Length > 2)
                {
                    _border.Bottom = value[2];
                }
                if (value.Length > 3)
                {
                    _border.Left = value[3];
                }
            }
        }

        private bool _autoSizeNewline;

        /// <summary>
        /// When true, DrawText wraps text even while AutoSize is on.
        /// </summary>
        public bool AutoSizeNewline
        {
            get { return _autoSizeNewline; }
            set { _autoSizeNewline = value; Invalidate(); }
        }

        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; this.Invalidate(); }
        }

        /// <summary>
        /// Entry 0 is the gradient start and entry 1 the end. These arrays are read only when no
        /// region style applies.
        /// </summary>
        public Color[] MyBackColor
        {
            get { return _myBackColor; }
            set { _myBackColor = value; this.Invalidate(); }
        }

        public Color[] MyHoverBackColor
        {
            get { return _myHoverBackColor; }
            set { _myHoverBackColor = value; this.Invalidate(); }
        }

        public Color[] MyClickBackColor
        {
            get { return _myClickBackColor; }
            set { _myClickBackColor = value; this.Invalidate(); }
        }

        public Color[] DisabledBackColor
        {
            get { return disabledBackColor; }
            set { disabledBackColor = value; this.Invalidate(); }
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

        public Color DisabledForeColor
        {
            get;
            set;
        }

        /// <summary>
        /// Pixels the text moves right and down while the button is in the Click state. The
        /// constructor sets 1.
        /// </summary>
        public int PressEffect
        {
            get;
            set;
        }

        /// <summary>
        /// Hides the base property so a change also repaints. Only code holding an ExButton-typed
        /// reference reaches this setter.
        /// </summary>
        public new bool Enabled
        {
            get { return base.Enabled; }
            set { base.Enabled = value; Invalidate(); }
        }
        /// <summary>
        /// All four sides start on. The flags are read only when Arc is 0.
        /// </summary>
        protected DrawBorder _border = new DrawBorder(true, true, true, true);

        public ExButton(System.ComponentModel.IContainer container)
            : this()
        {
            container.Add(this);
        }

        private Color[] _myBackColor = new Color[] { Color.Gray, Color.White };

        private Color[] _myHoverBackColor = new Color[] { Color.Red, Color.White };

        private Color[] _myClickBackColor = new Color[] { Color.Blue, Color.White };

        private Color[] disabledBackColor = new Color[] { Color.White, Color.White };


        public ExButton()
        {
            mouseactiontype = MouseActionType.None;
            // UserPaint makes OnPaint draw everything, and double buffering avoids flicker on the
            // frequent Invalidate calls from mouse events.
            SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.Opaque, false);
            BackColor = Color.Transparent;

            Arc = 9;
            BorderColor = Color.Transparent;
            HoverForeColor = this.ForeColor;
            ClickForeColor = this.ForeColor;
            DisabledForeColor = Color.Gray;
            PressEffect = 1;
            EnabledLineDraw = false;
        }

        /// <summary>
        /// Write-only switch for whether the button can take focus.
        /// </summary>
        public bool EnabledSelectable
        {
            set
            {
                SetStyle(ControlStyles.Selectable, value);
            }
        }

        #region 辅助方法

        /// <summary>
        /// Builds a rounded rectangle from four quarter arcs, each inside an r-by-r box. Width and
        /// height are reduced by 1 so the outline stays inside the control. For 100x30 with r=9,
        /// the arc boxes sit at (0,0), (90,0), (90,20) and (0,20).
        /// </summary>
        GraphicsPath GetBorderGraphicsPath(Rectangle rc, int r)
        {
            int x = rc.X, y = rc.Y, width = rc.Width - 1, height = rc.Height - 1;
            GraphicsPath graphicsPath = new GraphicsPath();
            graphicsPath.AddArc(x, y, r, r, 180F, 90F);
            graphicsPath.AddArc(x + width - r, y, r, r, 270F, 90F);
            graphicsPath.AddArc(x + width - r, y + height - r, r, r, 0F, 90F);
            graphicsPath.AddArc(x, y + height - r, r, r, 90F, 90F);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }

        /// <summary>
        /// Draws one line per enabled side. The lines start at (0,0), whatever rc's position is.
        /// </summary>
        protected void DrawBorderStyle(Graphics g, Rectangle rc)
        {
            Pen pen = new Pen(BorderColor);
            if (_border.Top)
            {
                g.DrawLine(pen, 0, 0, rc.Width - 1, 0);
            }
            if (_border.Left)
            {
                g.DrawLine(pen, 0, 0, 0, rc.Height - 1);
            }
            if (_border.Bottom)
            {
                g.DrawLine(pen, 0, rc.Height - 1, rc.Width, rc.Height - 1);
            }
            if (_border.Right)
            {
                g.DrawLine(pen, rc.Width - 1, 0, rc.Width - 1, rc.Height - 1);
            }
        }

        /// <summary>
        /// With a region style, the hover text color also comes from the style's SelectedForeColor.
        /// </summary>
        private Color GetHoverForeColor()
        {
            if (_regionType == ButtonRegionType.None || _style == null)
            {
                return HoverForeColor;
            }
            return _style.SelectedForeColor;
        }

        private Color GetClickForeColor()
        {
            if (_regionType == ButtonRegionType.None || _style == null)
            {
                return ClickForeColor;
            }
            return _style.SelectedForeColor;
        }

        private Color GetDisabledForeColor()
        {
            if (_regionType == ButtonRegionType.None || _style == null)
            {
                return DisabledForeColor;
            }
            return _style.DisabledForeColor;
        }

        #endregion

        protected override void OnPaint(PaintEventArgs pe)
        {
            // Color order matters: the normal colors are the base, then the down state or mouse
            // state replaces them, and a disabled button overrides everything.
            Graphics g = pe.Graphics;

            Color color1 = GetMyBackColor(1, 0);
            Color color2 = GetMyBackColor(1, 1);
            // The down state uses the hover colors (type 2), not the click colors.
            if (DownState && EnabledDownState)
            {
                color1 = GetMyBackColor(2, 0);
                color2 = GetMyBackColor(2, 1);
            }
            else
            {
                switch (mouseactiontype)
                {
                    case MouseActionType.None:
                        break;
                    case MouseActionType.Hover:
                        color1 = GetMyBackColor(2, 0);
                        color2 = GetMyBackColor(2, 1);
                        break;
                    case MouseActionType.Click:
                        color1 = GetMyBackColor(3, 0);
                        color2 = GetMyBackColor(3, 1);
                        break;
                    default:
                        break;
                }
            }
            if (!Enabled)
            {
                color1 = GetMyBackColor(4, 0);
                color2 = GetMyBackColor(4, 1);
            }
            g.SmoothingMode = SmoothingMode.AntiAlias;
            System.Drawing.Rectangle borderRectangle = new System.Drawing.Rectangle(0, 0, this.Width, this.Height);
            GraphicsPath graphicsPath = null;
            // The rounded outline is stroked in BorderColor, then a vertical gradient fills a path
            // 1 pixel smaller, running from y=0 to y=Height+1.
            if (this.Arc > 0)
            {
                graphicsPath = GetBorderGraphicsPath(borderRectangle, Arc);

                SolidBrush backBrush = new SolidBrush(BorderColor);

                g.DrawPath(new Pen(backBrush), graphicsPath);

                Rectangle fillRectangle = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
                var graphicsPath1 = fillRectangle.GetGraphicsPath(Arc);

                LinearGradientBrush lgbr1 = new LinearGradientBrush(new Point(0, 0), new Point(0, fillRectangle.Height + 2), color1, color2);
                g.FillPath(lgbr1, graphicsPath1);
            }
            else
            {
                DrawBorderStyle(g, borderRectangle);

                Rectangle fillRectangle = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
                var graphicsPath1 = fillRectangle.GetGraphicsPath(Arc);

                LinearGradientBrush lgbr1 = new LinearGradientBrush(new Point(0, 0), new Point(0, fillRectangle.Height + 2), color1, color2);
                g.FillPath(lgbr1, graphicsPath1);
            }
            // Text is drawn after the background and before the down frame and bottom image, so
            // those two appear on top of it.
            DrawText(g);

            if (_isDrawBorderWhenDownState && DownState && EnabledDownState)
            {
                using (Pen pen = new Pen(_downStateBorderColor, _drawBorderWidth))
                {
                    g.DrawRectangle(pen, 0, 0, this.Width - 1, this.Height - 1);
                }
            }
            // The bottom-line image is hidden while the button is pressed. It is centered
            // horizontally and never starts left of 0. Its top is the larger of Height minus the
            // image height and Height minus 5: with Height 40, a 3-pixel image starts at 37 and a
            // 10-pixel image at 35.
            if (_regionType != ButtonRegionType.None && _style != null && _style.ShowBottomLine
                && _style.BottomLineImg != null && mouseactiontype != MouseActionType.Click)
            {
                int left = Math.Max((this.Width - _style.BottomLineImg.Width) / 2, 0);
                int top = Math.Max(this.Height - _style.BottomLineImg.Height, this.Height - 5);
                g.DrawImage(_style.BottomLineImg, left, top, _style.BottomLineImg.Width, _style.BottomLineImg.Height);
            }
        }

        public void DrawText(Graphics g)
        {
            // In the down state the text uses the ClickForeColor property directly, not the style
            // color through GetClickForeColor.
            Color foreColor = this.ForeColor;
            if (DownState && EnabledDownState)
            {
                foreColor = this.ClickForeColor;
            }
            else
            {
                switch (mouseactiontype)
                {
                    case MouseActionType.None:
                        break;
                    case MouseActionType.Hover:
                        foreColor = GetHoverForeColor();

                        break;
                    case MouseActionType.Click:
                        foreColor = GetClickForeColor();
                        break;
                    default:
                        break;
                }
            }
            if (!Enabled)
            {
                foreColor = GetDisabledForeColor();
            }
            int pressEffect = 0;
            if (mouseactiontype == MouseActionType.Click)
            {
                pressEffect = this.PressEffect;
            }

            var rect = new Rectangle(0, 0, this.Width, this.Height);
            string content = Text;
            // Wrapping path: text is split at explicit newlines, each piece is cut to the button
            // width by CutText, and the pieces are rejoined. The whole block is then measured once
            // to center it.
            if (AutoSizeNewline || !AutoSize)
            {
                string[] strs = StringExtensions.Split(content, Environment.NewLine);
                string textAll = string.Empty;
                List<string> textList = new List<string>();
                for (int i = 0; i < strs.Length; i++)//手动换行符先拆分
                {
                    string s = strs[i];
                    textList.Add(CutText(g, s));
                }
                textAll = string.Join(Environment.NewLine, textList);
                SizeF sizeF = g.MeasureString(textAll, this.Font);
                if (!EnabledLineDraw)
                {
                    g.DrawString(textAll, this.Font, new SolidBrush(foreColor), new PointF((rect.Width - sizeF.Width) / 2 + pressEffect + TextStartPoint.X, (rect.Height - sizeF.Height) / 2 + pressEffect + TextStartPoint.Y));
                }
                else
                {
                    // Lines are stacked from the block's centered top, each at i times its own
                    // measured height. TextStartPoint.X is not added here.
                    float top = (rect.Height - sizeF.Height) / 2 + pressEffect + TextStartPoint.Y;

                    strs = StringExtensions.Split(textAll, Environment.NewLine);
                    for (int i = 0; i < strs.Length; i++)
                    {
                        var text = strs[i];
                        sizeF = g.MeasureString(text, this.Font);

                        g.DrawString(text, this.Font, new SolidBrush(foreColor), new PointF((rect.Width - sizeF.Width) / 2 + pressEffect, top + i * sizeF.Height));
                    }
                }
            }
            else if (AutoSize)
            {
                // Lines are always centered vertically; only the horizontal alignment follows
                // TextAlign. The layout rectangle starts 5 pixels plus the offsets in from the
                // left but keeps the full control width.
                StringFormat stringFormat = new StringFormat();
                stringFormat.LineAlignment = StringAlignment.Center;
                switch (TextAlign)
                {
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.BottomCenter:
                        stringFormat.Alignment = StringAlignment.Center;
                        break;
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.BottomLeft:
                        stringFormat.Alignment = StringAlignment.Near;
                        break;
                    case ContentAlignment.TopRight:
                    case ContentAlignment.MiddleRight:
                    case ContentAlignment.BottomRight:
                        stringFormat.Alignment = StringAlignment.Far;
                        break;
                    default:
                        break;
                }
                g.DrawString(content, this.Font, new SolidBrush(foreColor), new RectangleF(new PointF(pressEffect + 5 + TextStartPoint.X, TextStartPoint.Y), new SizeF(this.Width, this.Height)), stringFormat);

            }
        }

        /// <summary>
        /// Cuts text into ceil(measuredWidth / Width) pieces by character count, without measuring
        /// each piece. Each newline index adds 2 for every earlier insert, because each inserted
        /// Environment.NewLine is two characters here. For 25 characters measuring 250 pixels in a
        /// 100-pixel button: cutCount is 3 and len is 8, so breaks go at 8 and 18, giving pieces of
        /// 8, 8 and 9.
        /// </summary>
        private string CutText(Graphics g, string text)
        {
            string result = text;
            SizeF sizeF = g.MeasureString(result, this.Font);
            if (sizeF.Width > this.Width)
            {
                int cutCount = (int)Math.Ceiling(sizeF.Width / this.Width);
                int length = result.Length;
                int len = length / cutCount;
                for (int i = 1; i < cutCount; i++)
                {
                    int index = i * len + (i - 1) * 2;
                    if (index < length)
                    {
                        result = result.Insert(index, Environment.NewLine);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 设置颜色
        /// </summary>
        /// <param name="type">1-普通状态，2-移上，3-选中，4-Enable=false</param>
        /// <param name="index">0-开始色，1-结束色</param>
        /// <returns></returns>
        protected Color GetMyBackColor(int type, int index)
        {
            Color c = Color.Transparent;
            if (_regionType == ButtonRegionType.None || _style == null)
            {
                if (type == 1)
                {
                    c = Color.Gray;
                    if (MyBackColor != null && MyBackColor.Length - 1 >= index)
                    {
                        c = MyBackColor[index];
                    }
                }
                else if (type == 2)
                {
                    c = Color.Red;
                    if (MyHoverBackColor != null && MyHoverBackColor.Length - 1 >= index)
                    {
                        c = MyHoverBackColor[index];
                    }
                }
                else if (type == 3)
                {
                    c = Color.Blue;
                    if (MyClickBackColor != null && MyClickBackColor.Length - 1 >= index)
                    {
                        c = MyClickBackColor[index];
                    }
                }
                else if (type == 4)
                {
                    c = Color.Blue;
                    if (DisabledBackColor != null && DisabledBackColor.Length - 1 >= index)
                    {
                        c = DisabledBackColor[index];
                    }
                }
            }
            else
            {
                switch (type)
                {
                    case 1:
                        {
                            c = _style.BackColor;
                        }
                        break;
                    case 2:
                        {
                            c = _style.HoverBackColor;
                        }
                        break;
                    case 3:
                        {
                            c = _style.SelectedBackColor;
                        }
                        break;
                    case 4:
                        {
                            c = _style.DisabledBackColor;
                        }
                        break;
                    default:
                        c = _style.BackColor;
                        break;
                }
            }
            return c;
        }

        protected enum MouseActionType
        {
            None,
            Hover,
            Click
        }

        /// <summary>
        /// Mouse state read by OnPaint and DrawText. It starts as None.
        /// </summary>
        protected MouseActionType mouseactiontype;

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            // Only the left button starts the Click state. The field is written directly, with one
            // Invalidate after it.
            if (mevent.Button == MouseButtons.Left)
            {
                if (EnabledDownState && AutoDownState)
                {
                    _downState = true;
                }
                mouseactiontype = MouseActionType.Click;
                Invalidate();
            }
            base.OnMouseDown(mevent);
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            // Any button release returns to Hover, since the pointer is normally still over the
            // button.
            mouseactiontype = MouseActionType.Hover;
            Invalidate();
            base.OnMouseUp(mevent);
        }

        protected override void OnMouseHover(EventArgs e)
        {
            mouseactiontype = MouseActionType.Hover;
            Invalidate();
            base.OnMouseHover(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            mouseactiontype = MouseActionType.Hover;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            mouseactiontype = MouseActionType.None;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Clears one window-style bit from the base parameters before the window handle is
                // created.
                cp.Style &= ~0x02000000;
                return cp;
            }

        }

        /// <summary>
        /// The constructor takes left, right, top, bottom, unlike the Border property, which uses
        /// top, right, bottom, left.
        /// </summary>
        protected class DrawBorder
        {
            public bool Left { get; set; }
            public bool Right { get; set; }
            public bool Top { get; set; }
            public bool Bottom { get; set; }
            public DrawBorder(bool left, bool right, bool top, bool bottom)
            {
                this.Left = left;
                this.Right = right;
                this.Top = top;
                this.Bottom = bottom;
            }
        }
    }
}
